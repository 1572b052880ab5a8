/*
 * Turns a single-finger swipe into a launch for the driven car. A drag farther than
 * swipeBackDistance on either axis from the touch start arms the car once: steering help goes to
 * zero, friction changes, the arrow shows and reverse input is applied. While the car is armed,
 * each horizontal step beyond swipeRightLeftDistance rotates it. Lifting the finger restores
 * friction and steering help and, if the car was armed, drives it forward, resets it and counts
 * one turn with GameManager.
 */
using UnityEngine;

public class TouchInputHandler : MonoBehaviour
{
    public GolfCarController.CarControllerDrived car;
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
        // With two or more fingers nothing runs, and an armed launch stays armed until a single
        // touch ends.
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
                    dragEndPosition = touch.position;
                    // Distance is measured from where the touch began, not from the last frame, so
                    // a slow drag still arms once its total travel passes the threshold.
                    if (Mathf.Abs(startPosition.y - dragEndPosition.y) > swipeBackDistance || Mathf.Abs(startPosition.x - dragEndPosition.x) > swipeBackDistance)
                    {
                        // pointerSet limits the arming block to once per gesture even though Moved
                        // fires every frame.
                        if (!pointerSet)
                        {
                            car.steerHealper = 0f;
                            car.ChangeForwardFriction(0.2f, 0.8f, 0.6f, 1f, 1f);
                            car.ChangeSideWaysFriction(0.5f, 0.4f, 0.5f, 0.75f, 1);
                            pointerSet = true;
                            car.SetTheArrowHeadPointer();
                            car.SetInput(-1f, -1f, 0);
                        }
                       
                    }
                    if (pointerSet)
                    {
                        // dragStartPosition holds the previous frame's point, so this tests
                        // per-frame movement: with swipeRightLeftDistance 5, a 12-pixel move left
                        // gives 12 > 5 and rotates by +rotationHandler, while a move right rotates
                        // by -rotationHandler.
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
                    }
                    
                    // Advancing the reference point makes the next frame measure only new
                    // movement.
                    dragStartPosition = dragEndPosition;
                    break;
                case TouchPhase.Stationary:
                    // A finger held still stops rotation without ending the gesture.
                    car.SetRotation(false);
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    endPosition = touch.position;
                    car.SetRotation(false);
                    car.steerHealper = 1f;
                    car.ChangeSideWaysFriction(0.5f, 0.75f, 0.75f, 0.8f, 1);
                    car.ChangeForwardFriction(0.2f, 0.8f, 0.1f, 1f, 1f);
                    // Friction and steering help are reset on every release, but the launch, the
                    // reset and the turn count happen only when the gesture had armed the car.
                    if (pointerSet)
                    {
                        car.SetInput(1f, 1f, 0);
                        pointerSet = false;
                        car.ResetVariables();
                        GameManager.instance.IncreaseCarTurnCounter();
                    }
                    break;
            } 
        }
    }
}
