/*
 * Moves a UI element with the pointer during a drag, keeps the offset from where it was grabbed,
 * and snaps the result to a square grid. It raises an event when a drag begins and another when it
 * ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DraggableLabel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public UnityEvent OnBeginDragEvent;
    public UnityEvent OnEndDragEvent;

    private RectTransform rectTransform;
    private Canvas canvas;
    private Vector2 pointerStartPosition;
    private Vector2 offset;

    public float gridSize = 10f;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        canvas = GetComponentInParent<Canvas>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        OnBeginDragEvent?.Invoke();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, eventData.position, eventData.pressEventCamera, out pointerStartPosition);
        // Keeps the element at the same place under the pointer instead of letting its pivot jump
        // to the grab point.
        offset = rectTransform.anchoredPosition - pointerStartPosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (canvas == null)
            return;

        Vector2 localPoint;
        // Converts the pointer into the canvas's local space. If the conversion fails, the element
        // stays where it is.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, eventData.position, eventData.pressEventCamera, out localPoint))
        {
            Vector2 newPosition = localPoint + offset;
            rectTransform.anchoredPosition = SnapToGrid(newPosition);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        OnEndDragEvent?.Invoke();
    }

    private Vector2 SnapToGrid(Vector2 position)
    {
        // With gridSize 10, (23, -17) becomes (20, -20). Mathf.Round sends halves to the even
        // integer, so 25 becomes 20.
        float x = Mathf.Round(position.x / gridSize) * gridSize;
        float y = Mathf.Round(position.y / gridSize) * gridSize;
        return new Vector2(x, y);
    }
}
