/*
 * On the frame D or A goes down, it sets the rigidbody's yaw to the transform's yaw plus or minus
 * rotationAmount, clamped to -75..75 degrees, keeping x and z. allowRotation resets on every other
 * frame, so the yaw is applied only once.
 */
using UnityEngine;

public class RotationTesting : MonoBehaviour {

	public float rotationAmount;
	public bool allowRotation = false;

    private Rigidbody m_Rigidbody;
    public Quaternion angle;
    public Vector3 rot;
    private float angleDeg;

    // Use this for initialization
    void Start()
    {
        m_Rigidbody = this.gameObject.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update () {
		// Allow rotation only for frame x
		if (Input.GetKeyDown (KeyCode.D) || Input.GetKeyDown (KeyCode.A))
        {
			allowRotation = true;
			if (Input.GetKeyDown(KeyCode.D))
            {
				SetRotation(rotationAmount);
			} else if (Input.GetKeyDown(KeyCode.A))
            {
				SetRotation(-rotationAmount);
			}
		} else
        {
			allowRotation = false;
		}

		// Apply the clamped rotation to the rigidbody
		if (allowRotation == true)
        {
            Debug.Log("Still setting the rotation");
            m_Rigidbody.rotation = Quaternion.Euler(
                m_Rigidbody.rotation.eulerAngles.x,
                 angleDeg,
                m_Rigidbody.rotation.eulerAngles.z);
        }
    }

    private void SetRotation(float value)
    {

        rot = transform.eulerAngles;
        rot.y += value;
        angle = Quaternion.Euler(rot);

        // The quaternion round trip wraps yaw into 0..360: 10 - 30 reads back as 340.
        rot = angle.eulerAngles;
        angleDeg = rot.y;

        Debug.Log(rot+"       "+transform.rotation.eulerAngles);

        angleDeg = ClampAngle(angleDeg, -75f, 75f);
    }

    public float ClampAngle(float angle, float min, float max)
    {
        // Angles above 180 become negative first, so 340 becomes -20 and passes, while 100 clamps
        // to 75.
        if (angle > 180f) angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }







}
