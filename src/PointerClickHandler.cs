/*
 * Raises OnPointerClickEvent for each pointer click this UI object receives.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PointerClickHandler : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent OnPointerClickEvent;

    public void OnPointerClick(PointerEventData eventData)
    {
        OnPointerClickEvent?.Invoke();
    }
}
