using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets a UI element be dragged on its canvas, snapped to a grid of gridSize units.
/// </summary>
public class UIDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private RectTransform rectTransform;
    private Canvas canvas;
    private CanvasGroup canvasGroup;
    private Vector2 pointerStartPosition;
    public float gridSize = 10f;
    
    // Gap or offset between the cursor and the element
    private Vector2 offset;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        canvas = GetComponentInParent<Canvas>();
        // Adds a new CanvasGroup on every Awake even if one already exists.
        canvasGroup = gameObject.AddComponent<CanvasGroup>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Reduce the opacity and block raycasts while dragging
        canvasGroup.alpha = 0.6f; // Adjust the alpha value for desired transparency
        // Raycasts are turned off so drop targets under the dragged element still receive pointer
        // events.
        canvasGroup.blocksRaycasts = false;
        
        // Store the pointer's starting point on the canvas
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, eventData.position, eventData.pressEventCamera, out pointerStartPosition);
        
        // Calculate the offset between the cursor position and the current position of the draggable element
        offset = rectTransform.anchoredPosition - pointerStartPosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (canvas == null)
            return;

        // Convert the mouse position to a local point in the canvas
        Vector2 localPoint;
        // The offset keeps the grab point under the cursor instead of jumping the element's pivot
        // to it.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, eventData.position, eventData.pressEventCamera, out localPoint))
        {
            // Calculate the new position by adding the offset
            Vector2 newPosition = localPoint + offset;

            // Snap the new position to the grid
            rectTransform.anchoredPosition = SnapToGrid(newPosition);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Reset the opacity and allow raycasts when dragging ends
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
    }

    public Vector2 GetPosition()
    {
        return rectTransform.anchoredPosition;
    }

    public void SetPosition(Vector2 position)
    {
        rectTransform.anchoredPosition = position;
    }

    /// <summary>
    /// Rounds each axis to the nearest multiple of gridSize; with 10, (23, -17) becomes (20, -20).
    /// A gridSize of 0 would divide by zero.
    /// </summary>
    private Vector2 SnapToGrid(Vector2 position)
    {
        float snappedX = Mathf.Round(position.x / gridSize) * gridSize;
        float snappedY = Mathf.Round(position.y / gridSize) * gridSize;
        return new Vector2(snappedX, snappedY);
    }
}
