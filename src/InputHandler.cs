/*
 * Drag handler for a CarControllerDrived car whose begin, drag and end callbacks are all empty, so
 * dragging does nothing; GameManager keeps this component disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using GolfCarController;

public class InputHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public CarControllerDrived car;
    Vector3 startPosition;
    Vector3 dragStartPosition;
    Vector3 dragEndPosition;
    Vector3 endPosition;
    Vector3 directionVector;
    public float rotationHandler;
    public float swipeBackDistance;
    public float swipeRightLeftDistance;

    bool pointerSet;

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

}
