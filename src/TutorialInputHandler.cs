/*
 * Runs the same swipe-to-launch logic as the driven-car touch handler, but through UI drag events
 * and gated by TutorialManager's state. During StraightMove any long enough drag arms the car, and
 * releasing it launches and sets straightMoveComplete so the tutorial coroutine can advance. In
 * StraighMoveCompleted drags are ignored, and in RotateMove horizontal steps also rotate the car.
 * The hand hint is hidden once a drag starts moving and shown again when an unarmed drag ends.
 * TutorialManager enables this component only at the steps where input is expected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialInputHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public GolfCarController.CarControllerDrived car;
    private Vector3 startPosition, dragStartPosition, dragEndPosition, endPosition;

    public float rotationHandler;
    public float swipeBackDistance;
    public float swipeRightLeftDistance;

    Vector3 directionVector;

    bool pointerSet;
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only the gesture's origin is stored here; OnDrag measures arming distance from it.
        startPosition = eventData.position;
        dragStartPosition = startPosition;

    }

    public void OnDrag(PointerEventData eventData)
    {
        // After the straight move, drags do nothing until the state moves on to RotateMove.
        if(TutorialManager.instance.tutorialState == TutorialManager.TutorialState.StraighMoveCompleted)
        {
            return;
        }
        dragEndPosition = eventData.position;
        if (TutorialManager.instance.tutorialState == TutorialManager.TutorialState.StraightMove)
        {
            // Hiding the hand before arming makes the hint disappear as soon as the player starts
            // dragging.
            if (!pointerSet)
            {
                TutorialManager.instance.DisableStraightMoveHandAnimation();
            }
        }

        if (TutorialManager.instance.tutorialState == TutorialManager.TutorialState.RotateMove)
        {
            if (!pointerSet)
            {
                TutorialManager.instance.DisableStraightMoveHandAnimation();
            }
        }
        // Travel past swipeBackDistance on either axis arms the car, as in the touch handler;
        // pointerSet keeps arming to once per drag.
        if (Mathf.Abs(startPosition.y - dragEndPosition.y) > swipeBackDistance || Mathf.Abs(startPosition.x - dragEndPosition.x) > swipeBackDistance)
        {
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
        // Rotation is only possible in the RotateMove step, so the straight-move step can only
        // launch straight.
        if (TutorialManager.instance.tutorialState == TutorialManager.TutorialState.RotateMove)
        {
            if (pointerSet)
            {
                if (Mathf.Abs(dragStartPosition.x - dragEndPosition.x) > swipeRightLeftDistance)
                {
                    // Sets TutorialManager.rotateNow, the same flag StartTutorial waits on before
                    // entering RotateMove.
                    TutorialManager.instance.rotateNow = true;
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
        }

        dragStartPosition = dragEndPosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Once the straight move is recorded as complete and the state has moved on, a release
        // does nothing further.
        if (TutorialManager.instance.tutorialState == TutorialManager.TutorialState.StraighMoveCompleted)
        {
            if(TutorialManager.instance.straightMoveComplete)
            {
                return;
               
            }
           
        }


        endPosition = eventData.position;
        // A drag released before reaching the arming distance brings back the matching hand hint
        // so the player can retry.
        if (TutorialManager.instance.tutorialState == TutorialManager.TutorialState.StraightMove)
        {
            if (!pointerSet)
            {
                TutorialManager.instance.EnableStraightMoveHandAnimationAgain();
            }
        }
        if (TutorialManager.instance.tutorialState == TutorialManager.TutorialState.RotateMove)
        {
            if (!pointerSet)
            {
                TutorialManager.instance.EnableRotatetMoveHandAnimationAgain();
            }
        }

        // Only an armed drag launches. The straight step records completion for StartTutorial, the
        // rotation step hides the text box, and friction, steering help and input are restored as
        // in the touch handler.
        if (pointerSet)
        {
            if (TutorialManager.instance.tutorialState == TutorialManager.TutorialState.StraightMove)
            {
                TutorialManager.instance.straightMoveComplete = true;
            }
            if (TutorialManager.instance.tutorialState == TutorialManager.TutorialState.RotateMove)
            {
                Debug.Log("Tutorial Completed");
                TutorialManager.instance.textContainer.SetActive(false);
            }
            car.steerHealper = 1f;
            car.ChangeSideWaysFriction(0.5f, 0.75f, 0.75f, 0.8f, 1);
            car.ChangeForwardFriction(0.2f, 0.8f, 0.1f, 1f, 1f);
            car.SetInput(1f, 1f, 0);
            pointerSet = false;
            car.ResetVariables();
        }
        // Rotation is cleared on every drag end, armed or not.
        car.SetRotation(false);
    }



   
}
