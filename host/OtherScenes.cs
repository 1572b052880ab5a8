using System.Linq;
using UnityEngine;

/// <summary>
/// The scenes of the scripts that none of the game's scenes holds, each as it would sit in a scene
/// of its own: the force cart with either of its handlers, the rotation testers framed by a
/// two-player camera, and the face highlighter.
/// </summary>
public static partial class Scenes
{
    static void RegisterOtherScenes()
    {
        Add("ForceCar", () =>
        {
            CarForce car = ForceCart();
            TouchInputHandlerForceCar touch = car.gameObject.AddComponent<TouchInputHandlerForceCar>();
            touch.car = car;
            touch.rotationHandler = 5f;
            touch.swipeBackDistance = 100f;
            touch.swipeRightLeftDistance = 4f;
        });
        Add("ForceCarDrag", () =>
        {
            CarForce car = ForceCart();
            InputHandlerForceCar drag = Picture(Make("Canvas"), "DragPanel").gameObject.AddComponent<InputHandlerForceCar>();
            drag.car = car;
            drag.rotationHandler = 5f;
            drag.swipeBackDistance = 100f;
            drag.swipeRightLeftDistance = 4f;
        });
        Add("RotationTesting", () =>
        {
            GameObject stepped = Make("SteppedBody");
            stepped.transform.position = new Vector3(-5f, 0f, 0f);
            stepped.AddComponent<Rigidbody>();
            stepped.AddComponent<RotationTesting>().rotationAmount = 30f;
            GameObject held = Make("HeldBody");
            held.transform.position = new Vector3(5f, 0f, 0f);
            held.AddComponent<RotationTestingMore>().rotationAmount = 90f;
            // Kept low and to the middle, so that the framing distance sets how far back it sits.
            Camera_Script framing = FollowCamera(stepped.transform).GetComponent<Camera_Script>();
            framing.targetOffsetPos = new Vector3(5f, 3f, -10f);
            framing.transform.position = new Vector3(0f, 3f, -10f);
            framing.inputPlayerOutOfViewField = true;
            framing.player1 = stepped.transform;
            framing.player2 = held.transform;
        });
        Add("HighlightNearestFace", () =>
        {
            Make("Main Camera").AddComponent<Camera>();
            Make("Highlighter").AddComponent<HighlightNearestFace>();
        });
    }

    /// <summary>
    /// The force-driven cart: a body, four wheels, its gauge and centre of mass marker, standing
    /// half a unit up, with a camera that follows it.
    /// </summary>
    static CarForce ForceCart()
    {
        GameObject go = Make("ForceCart");
        go.AddComponent<Rigidbody>();
        CarForce car = go.AddComponent<CarForce>();
        car.m_WheelCollider = new[] { "Wheel FL", "Wheel FR", "Wheel RL", "Wheel RR" }.Select(w => Make(w, go).AddComponent<WheelCollider>()).ToArray();
        car.m_CenterOfMass = Make("CenterOfMass", go);
        car.m_CenterOfMass.transform.localPosition = new Vector3(0f, -0.3f, 0f);
        go.AddComponent<AdjustCenterOfMass>().m_COM = car.m_CenterOfMass;
        car.pointer = Picture(go, "Gauge", 0f);
        car.amount = 10f;
        car.rotationSmoothness = 60f;
        car.m_Downforce = 0.1f;
        go.transform.position = new Vector3(0f, 0.5f, 0f);
        FollowCamera(go.transform);
        return car;
    }
}
