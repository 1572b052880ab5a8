/*
 * Sets the rigidbody's center of mass once at start to the m_COM object's position, converted into
 * local space.
 */
using UnityEngine;

public class AdjustCenterOfMass : MonoBehaviour
{
    private Rigidbody rigidBody;

    public GameObject m_COM;


    // Use this for initialization
    void Start()
    {
        rigidBody = GetComponent<Rigidbody>();

        rigidBody.centerOfMass = transform.InverseTransformPoint(m_COM.transform.position);
    }
}
