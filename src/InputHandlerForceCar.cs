/*
 * Turns a drag on a UI-event surface into steering and a launch for a CarForce car. Each drag step
 * compares horizontal movement since the previous step to rotate left or right. Vertical distance
 * from where the drag began arms the launch once, and releasing fires it and resets the car.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputHandlerForceCar : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public CarForce car;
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
        startPosition = eventData.position;
        dragStartPosition = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        dragEndPosition = eventData.position;
        // The horizontal delta is per step, since dragStartPosition moves to each new point below.
        // With a threshold of 5, moving 8 pixels left in one step turns by +rotationHandler.
        if (Mathf.Abs(dragStartPosition.x - dragEndPosition.x) > swipeRightLeftDistance)
        {

            if (dragStartPosition.x - dragEndPosition.x > swipeRightLeftDistance)
            {
                car.SetCarRotation(rotationHandler);

            }

            if (dragStartPosition.x - dragEndPosition.x < -swipeRightLeftDistance)
            {
                car.SetCarRotation(-rotationHandler);
            }
            car.SetRotation(true);

        }
        else
        {
            car.SetRotation(false);

        }
        dragStartPosition = dragEndPosition;

        // pointerSet makes the arming happen once per drag; it is cleared only on release after
        // firing.
        if (Mathf.Abs(startPosition.y - dragEndPosition.y) > swipeBackDistance && !pointerSet)
        {
            Debug.Log("Adding force");
            pointerSet = true;
            car.SetTheArrowHeadPointer();
            car.SetInput(0);
            
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        car.SetRotation(false);

        endPosition = eventData.position;
        // Releasing without having armed only stops rotation.
        if (pointerSet)
        {
            Debug.Log("Adding force________________________" + 1);
            car.SetInput(1);
            pointerSet = false;
            car.ResetVariables();
        }
    }

}
