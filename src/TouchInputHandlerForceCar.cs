/*
 * Drives a force-based car from one-finger swipes. Horizontal movement between frames beyond
 * swipeRightLeftDistance rotates the car at any point during the drag. A vertical drag beyond
 * swipeBackDistance from the touch start arms the launch once, showing the arrow and setting input
 * to zero. Releasing an armed gesture sets input to 1 and resets the car; friction, steering help
 * and turn counting are not touched here.
 */
using UnityEngine;

public class TouchInputHandlerForceCar : MonoBehaviour
{
    public CarForce car;
    private Vector3 startPosition, dragStartPosition, dragEndPosition, endPosition;

    public float rotationHandler;
    public float swipeBackDistance;
    public float swipeRightLeftDistance;

    Vector3 directionVector;

    bool pointerSet;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Only a single touch is read; with more fingers the frame does nothing.
        if (Input.touchCount == 1)
        {
            var touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    startPosition = touch.position;
                    dragStartPosition = startPosition;
                    break;
                case TouchPhase.Moved:
                    Debug.Log("Dragging");
                    dragEndPosition = touch.position;
                  
                    // Unlike the driven-car handler, rotation here does not wait for the launch to
                    // be armed.
                    if (Mathf.Abs(dragStartPosition.x - dragEndPosition.x) > swipeRightLeftDistance)
                    {
                        Debug.Log("hello Robin");
                        if (dragStartPosition.x - dragEndPosition.x > swipeRightLeftDistance)
                        {
                            
                            car.SetCarRotation(rotationHandler);
                            Debug.Log("Turn Right");

                        }
                        if (dragStartPosition.x - dragEndPosition.x < -swipeRightLeftDistance)
                        {
                            
                            car.SetCarRotation(-rotationHandler);
                            Debug.Log("Turn Left");

                        }
                        car.SetRotation(true);


                    }
                    else
                    {
                        Debug.Log("waroo Robin");
                        car.SetRotation(false);
                    }


                    // Updated before the arming check, which compares against startPosition, so
                    // that check still measures total vertical travel since the touch began.
                    dragStartPosition = dragEndPosition;
                    // Only vertical travel arms here; a purely sideways drag rotates the car but
                    // never launches it.
                    if (Mathf.Abs(startPosition.y - dragEndPosition.y) > swipeBackDistance)
                    {
                        if (!pointerSet)
                        {
                            Debug.Log("Adding force");
                            pointerSet = true;
                            car.SetTheArrowHeadPointer();
                            car.SetInput(0f);
                        }

                       
                    }
                    break;
                case TouchPhase.Stationary:
                    Debug.Log("waroo Robin");
                    car.SetRotation(false);
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    car.SetRotation(false);
                    endPosition = touch.position;
                   
                    // A release without arming only stops rotation, and the car keeps its previous
                    // input.
                    if (pointerSet)
                    {
                        Debug.Log("Adding force________________________1");
                        car.SetInput(1f);
                        pointerSet = false; 
                        car.ResetVariables();
                    }
                   
                    break;
            }
        }
    }
}
