using UnityEngine;

public class RotationTestingMore : MonoBehaviour {

	public float rotationAmount;
	public bool allowRotation = false;

    private Rigidbody m_Rigidbody;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Allow rotation only for frame x
		if (Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.A))
        {
			allowRotation = true;
			if (Input.GetKey(KeyCode.D))
            {
                transform.Rotate(Vector3.up,rotationAmount * Time.deltaTime);
            } else if (Input.GetKey(KeyCode.A))
            {
                transform.Rotate(Vector3.up, -rotationAmount * Time.deltaTime);
            }
		} else
        {
			allowRotation = false;
		}
		
	}

}
