/*
 * Plays each non-game scene through the shared PlayTest helpers: Start loads a named scene, Run
 * feeds scripted touches, moves, key presses and waits, and each test then reads back transforms,
 * components and UI state. Cart and Gauge look their objects up again on every read, so they stay
 * valid after each Start. BlueFace reads the text that the show command returns and checks it
 * against the mesh colours and the position of the wandering point.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The scenes of the scripts outside the game: the force cart, the follow camera, the centre of
/// mass, the rotation testers and the face highlighter.
/// </summary>
public class OtherSceneTests : PlayTest
{
    static Transform Cart => Find("ForceCart").transform;
    /// <summary>
    /// The gauge is an Image fill from 0 to 1; the tests expect 1 while a pull is held and 0 once
    /// it is released or reset.
    /// </summary>
    static float Gauge => Find("Gauge").GetComponent<Image>().fillAmount;

    [Fact]
    public void TouchStopsAndFillsOnAPullSteersLeftToTheLimitAndDrivesOnLift()
    {
        Start("ForceCar");
        // A pull straight down from 1200 to 1400 fills the gauge, and the move left then turns the
        // cart to its 75 degree limit.
        Run("touch 540 1200", "move 540 1400 5", "move 400 1400 20");
        Assert.Equal(75f, Cart.eulerAngles.y, 1);
        Assert.Equal(1f, Gauge, 3);
        // While the touch is down the cart stays at its spawn point.
        Assert.Equal(new Vector3(0f, 0.5f, 0f), Cart.position);
        Run("up", "wait 1");
        Assert.Equal(0f, Gauge);
        // The 75 degree heading sends the cart mostly along +x, so about 9.5 units show there one
        // second after lifting.
        Assert.InRange(Cart.position.x, 9.4f, 9.6f);
        // Down force: m_Downforce * speed for one frame.
        Assert.Equal(-0.1f * 10f / 60f, Cart.GetComponent<Rigidbody>().velocity.y, 4);
    }

    [Fact]
    public void DragPullStopsTheDrivingCartAndSteersRightToTheLimit()
    {
        Start("ForceCarDrag");
        // The first pull and release drives the cart about ten units along z with no steering.
        Run("touch 540 1200", "move 540 1400 5", "up", "wait 1");
        Assert.InRange(Cart.position.z, 9.5f, 10.5f);
        Run("touch 540 1200", "move 540 1400 5");
        // Touching again while the cart drives halts it, and the saved position shows that it
        // stays put while it steers.
        Vector3 stopped = Cart.position;
        Run("move 700 1400 20", "wait 0.5");
        Assert.Equal(stopped, Cart.position);
        // A move right steers to the limit on the other side, -75, which eulerAngles reports as
        // 285.
        Assert.Equal(285f, Cart.eulerAngles.y, 1);
        Run("up", "wait 1");
        // At -75 the cart drives toward -x, so its x drops by 9 to 10 units.
        Assert.InRange(stopped.x - Cart.position.x, 9f, 10f);
    }

    [Fact]
    public void CameraSettlesAtTheCartWithItsOffsetAndLagsBehindWhileItDrives()
    {
        Start("ForceCar");
        Transform camera = Find("Main Camera").transform;
        Run("wait 3");
        // The cart spawns at (0, 0.5, 0), so a settled camera at (0, 8.5, -12) means an offset of
        // (0, 8, -12), pitched down 25 degrees.
        Assert.True(Vector3.Distance(new Vector3(0f, 8.5f, -12f), camera.position) < 0.001f);
        Assert.Equal(25f, camera.eulerAngles.x, 2);
        Run("touch 540 1200", "move 540 1400 5", "up", "wait 0.5");
        // Half a second into the drive, the camera is 1 to 2 units short in z of its offset
        // position behind the cart.
        Assert.InRange(Cart.position.z - 12f - camera.position.z, 1f, 2f);
    }

    [Fact]
    public void CentreOfMassIsTheMarkerInTheCartsOwnSpace()
    {
        Start("ForceCar");
        // centerOfMass is in the rigidbody's local space, so a marker at world y 0.2 on a cart at
        // y 0.5 gives -0.3.
        Assert.True(Vector3.Distance(new Vector3(0f, -0.3f, 0f), Cart.GetComponent<Rigidbody>().centerOfMass) < 1e-5f);
        Assert.Equal(0.2f, Find("CenterOfMass").transform.position.y, 5);
    }

    [Fact]
    public void KeysStepOneBodyWithinTheLimitsAndTurnTheOtherWhileDown()
    {
        Start("RotationTesting");
        // Each D press steps the body 30 degrees, so three presses would give 90 but clamp at 75;
        // six A presses drop it to the -75 limit, read as 285.
        Run("key D", "key D", "key D");
        Assert.Equal(75f, Find("SteppedBody").transform.eulerAngles.y, 1);
        Run("key A", "key A", "key A", "key A", "key A", "key A");
        Assert.Equal(285f, Find("SteppedBody").transform.eulerAngles.y, 1);
        // The held body turns 1.5 degrees per frame, so three D frames and six A frames net -4.5,
        // reported as 355.5.
        Assert.Equal(360f - 4.5f, Find("HeldBody").transform.eulerAngles.y, 1);
    }

    [Fact]
    public void ExactlyTheFaceNearestTheWanderingPointIsBlue()
    {
        Start("HighlightNearestFace");
        int first = BlueFace(), now = first;
        // Waits in five second steps, at most sixty times, until another face is blue; each
        // BlueFace call also asserts that exactly one face is coloured.
        for (int i = 0; i < 60 && now == first; i++)
        {
            Run("wait 5");
            now = BlueFace();
        }
        Assert.NotEqual(first, now);
    }

    /// <summary>
    /// The one face `show` lists as coloured: blue, and under the point.
    /// </summary>
    static int BlueFace()
    {
        // Assert.Single fails unless the "coloured faces:" line lists exactly one index.
        string faces = Regex.Match(Run("show"), "coloured faces: (.*)").Groups[1].Value;
        int face = int.Parse(Assert.Single(faces.Split(", ")));
        var plane = Get<ProBuilder2.Common.pb_Object>();
        int[] corners = plane.faces[face].distinctIndices;
        Assert.Equal(Color.blue, plane.colors[corners[0]]);
        // The centre is the average of four corners, so each face is taken as a quad; it is offset
        // by the object's position only, with no rotation or scale.
        Vector3 centre = plane.transform.position + corners.Aggregate(Vector3.zero, (c, k) => c + plane.vertices[k] / 4f);
        Vector3 point = Find("Highlighter").transform.position;
        // The point must lie within 0.97 of the face centre on both x and z.
        Assert.InRange(Mathf.Abs(point.x - centre.x), 0f, 0.97f);
        Assert.InRange(Mathf.Abs(point.z - centre.z), 0f, 0.97f);
        return face;
    }

    [Fact]
    public void SteeringClampsAt75AndReadsA300HeadingAsMinus60()
    {
        Start("ForceCar");
        // A drag right clamps at -75, shown as 285.
        Run("touch 540 1200", "move 700 1200 20", "up");
        Assert.Equal(285f, Cart.eulerAngles.y, 1);
        // Unwrapped, 300 + 5 would clamp to 75; read as -60 it gives -55.
        Cart.rotation = Quaternion.Euler(0f, 300f, 0f);
        Run("touch 540 1200", "move 533 1200", "up");
        Assert.Equal(-55f, Get<CarForce>().angleDeg, 2);
        // -55 is reported by eulerAngles as 305.
        Assert.Equal(305f, Cart.eulerAngles.y, 1);
    }

    [Fact]
    public void CartDrivesOnlyWhileItsWheelsAreGrounded()
    {
        Start("ForceCar");
        WheelCollider wheel = Find("Wheel FL").GetComponent<WheelCollider>();
        // Lifting the front-left wheel alone is enough to keep the cart from driving.
        wheel.isGrounded = false;
        Run("touch 540 1200", "move 540 1400 5", "up", "wait 1");
        Assert.Equal(new Vector3(0f, 0.5f, 0f), Cart.position);
        wheel.isGrounded = true;
        // Once the wheel is grounded again, the cart drives on the earlier pull without a new one.
        Run("wait 1");
        Assert.InRange(Cart.position.z, 9f, 10f);
    }

    [Fact]
    public void GaugeFillsAgainOnlyAfterAReset()
    {
        Start("ForceCar");
        Run("touch 540 1200", "move 540 1400 5", "wait 0.2");
        Assert.Equal(1f, Gauge, 3);
        // Calling this during the hold empties the gauge, and it stays empty while the touch goes
        // on.
        Get<CarForce>().SetTheArrowHeadPointer();
        Run("wait 0.2");
        Assert.Equal(0f, Gauge);
        // Lifting resets it, so the next pull fills it again.
        Run("up", "touch 540 1200", "move 540 1400 5", "wait 0.2");
        Assert.Equal(1f, Gauge, 3);
        Run("up");
    }

    [Fact]
    public void TwoPlayersAreFramedAtHalfTheirDistanceTimesAspectOverTanHalfFov()
    {
        Start("RotationTesting");
        Run("wait 1");
        var framing = Get<Camera_Script>();
        // Players 10 apart: 10 / 2 = 5, times 1920/1080 is about 8.89, and over tan 30 degrees
        // (0.577) that gives about 15.4.
        float distance = 10f / 2f * (1920f / 1080f) / Mathf.Tan(30f * Mathf.Deg2Rad);
        Assert.Equal(distance, framing.cameraDistance, 3);
        Assert.Equal(Vector3.zero, framing.middlePoint);
        // The camera sits at that distance plus DISTANCE_MARGIN from the midpoint, which is at the
        // origin.
        Assert.Equal(distance + Camera_Script.DISTANCE_MARGIN, Vector3.Distance(framing.transform.position, Vector3.zero), 2);
    }

    [Fact]
    public void APressStepsOnceWhileAHeldKeyTurnsEveryFrame()
    {
        Start("RotationTesting");
        // One press steps the body to 30 degrees and turns the held body 90/60 = 1.5 degrees for
        // its single frame.
        Run("key D");
        Assert.Equal(30f, Find("SteppedBody").transform.eulerAngles.y, 1);
        Assert.Equal(90f / 60f, Find("HeldBody").transform.eulerAngles.y, 2);
        // Holding D for one second steps the body only once more, to 60, while the held body gains
        // a further 90 degrees.
        Run("key D 1");
        Assert.Equal(60f, Find("SteppedBody").transform.eulerAngles.y, 1);
        Assert.Equal(90f + 90f / 60f, Find("HeldBody").transform.eulerAngles.y, 1);
    }
}
