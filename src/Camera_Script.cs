using UnityEngine;

public class Camera_Script : MonoBehaviour {

    #region Private variables
   
    private bool isTriggering;
    private float distanceAdder, distanceAdder2;
    private bool isExit;
    #endregion

    #region Public variables
    public Transform target;
    public float smootheness_X;
    public float smoothness_Y, smoothness_Z;
    public Vector3 targetOffsetPos;
    private Vector3 oldPos;
    public Vector3 setRotation;
    public float rotationSmoothness;
    public bool inputPlayerOutOfViewField = false;
    // ^^ bool to display the game when a player goes out of the field view of the camera
    public Transform player1, player2 = null;
    public const float DISTANCE_MARGIN = 1f;
    public Vector3 middlePoint;
    public float distanceFromMiddlePoint, distanceBetweenPlayers;
    public float cameraDistance;
    public float aspectRatio;
    public float fov, tanFov;
    private float lerpZ;
    #endregion

    #region Private methods
    private void Start()
    {
        Debug.Log(Screen.width + "   " + Screen.height);
        // Height over width, read once at Start, so later resizes are ignored.
        aspectRatio = (float)Screen.height / Screen.width;
        // Tangent of half the camera's vertical field of view, in radians.
        tanFov = Mathf.Tan(Mathf.Deg2Rad * gameObject.GetComponent<Camera>().fieldOfView / 2);
        var desiredRot = Quaternion.Euler(setRotation);
        gameObject.transform.rotation = desiredRot;
    }
    /// <summary>
    /// LateUpdate runs after the targets have moved this frame, which avoids a one-frame lag.
    /// </summary>
    private void LateUpdate()
    {
        if (target)
        {
            oldPos = transform.position;
            Vector3 transTarget = new Vector3(target.position.x + targetOffsetPos.x, target.position.y + targetOffsetPos.y, target.position.z + targetOffsetPos.z);
            // Mathf.Lerp clamps t, so deltaTime * smoothness of 1 or more snaps straight to the
            // target.
            float lerpX = Mathf.Lerp(oldPos.x, transTarget.x, Time.deltaTime * smootheness_X);
            float lerpY = Mathf.Lerp(oldPos.y, transTarget.y, Time.deltaTime * smoothness_Y);
            /** Here we are implanting the player X position for Y & Z Position
            **  Passing it through the middle 3d point and limit the X position 
            **/
            if (!inputPlayerOutOfViewField)
            {
                lerpZ = Mathf.Lerp(oldPos.z, transTarget.z, Time.deltaTime * smoothness_Z);
            }
            else
            {
                var position = gameObject.transform.position;
                // player1 and player2 must both be assigned when inputPlayerOutOfViewField is set.
                Vector3 _distanceBetweenPlayers = player2.position - player1.position;
                middlePoint = player1.position + 0.5f * _distanceBetweenPlayers;
                // This X only shapes the direction below. The final position still takes lerpX.
                position.x = middlePoint.x;
                gameObject.transform.position = position;

                distanceBetweenPlayers = _distanceBetweenPlayers.magnitude;
                // This is the distance at which half the player gap fits the view. With players 10
                // apart, 16:9 and 60° FOV: 5 * 0.5625 / 0.577 ≈ 4.9.
                cameraDistance = (distanceBetweenPlayers / 2) * aspectRatio / tanFov;

                // If the camera sits exactly on the middle point, this direction is zero and the
                // margin has no effect.
                var direction = (gameObject.transform.position - middlePoint).normalized;
                Debug.Log(direction);
                var cameraPosition = (middlePoint + direction * (cameraDistance + DISTANCE_MARGIN));


                // Only Z of the framed position is used. Z snaps here rather than being smoothed.
                lerpZ = cameraPosition.z;
            }


            transform.position = new Vector3(lerpX, lerpY, lerpZ);
        }
    }
    #endregion
}
