/*
 * Drives a car rigidbody every frame: input stored by SetInput sets a forward velocity while
 * wheels are grounded, a speed-scaled downforce is added, and when SetRotation enables it the yaw
 * eases toward the clamped angle computed by SetCarRotation. A coroutine separately fills a UI
 * image; ResetVariables must run before refilling, since step otherwise stays at or above 1 and
 * the loop is skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;


public class CarForce: MonoBehaviour
{
    public ForceMode mode;
    public GameObject m_CenterOfMass;
    public WheelCollider[] m_WheelCollider;
    public float amount;

    public float angleDeg,m_Downforce;
    public Quaternion angle;
    public Vector3 rot;
    public float rotationSmoothness;
    private bool allowRotation = false;
    private Rigidbody m_Rigidbody;
    private Quaternion deltaRotation;
    private float forceInput;
    public float step;

    public Image pointer;

   

   
    // Start is called before the first frame update
    void Start()
    {

        m_Rigidbody = GetComponent<Rigidbody>();
        
    }

    // Update is called once per frame
    void Update()
    {

        DoRotation();
        Debug.Log("force intput   :"+forceInput);
        Move(forceInput);
        AddDownForce();


    }

    public void SetInput(float input)
    {
        Debug.Log("Input is ....:" + input);
        forceInput = input;
    }


    public void Move(float intput)
    {
        // Checks four colliders in order and stops at the first one not grounded; each grounded
        // wheel before it sets the same velocity, either amount or zero.
        for (int i = 0; i < 4; i++)
        {

            Debug.Log(m_WheelCollider[i].isGrounded);

            if (m_WheelCollider[i].isGrounded)
            {
                intput = intput > 0 ? amount : 0;
                m_Rigidbody.velocity = transform.TransformDirection(Vector3.forward * intput);
            }
            else
            {
                return;
            }
        }

    }


    public void DoRotation()
    {
        if (allowRotation)
        {

            Debug.Log("Still setting the rotation");

            deltaRotation = Quaternion.Euler(m_Rigidbody.rotation.eulerAngles.x, angleDeg, m_Rigidbody.rotation.eulerAngles.z);
            m_Rigidbody.rotation = Quaternion.Slerp(m_Rigidbody.rotation, deltaRotation, Time.deltaTime * rotationSmoothness);
        }
    }

    private void AddDownForce()
    {

        // The push grows with speed, so a stationary car gets none.
        m_Rigidbody.AddForce(-transform.up * m_Downforce * m_Rigidbody.velocity.magnitude);
    }


    public void SetRotation(bool status)
    {
        allowRotation = status;
    }

    public void ResetVariables()
    {
        step = 0;
        StopCoroutine("SetPointer");
        pointer.fillAmount = 0;
    }

    public void SetTheArrowHeadPointer()
    {
        StartCoroutine("SetPointer");
    }

    IEnumerator SetPointer()
    {
        pointer.fillAmount = 0;
        while (step < 1)
        {
            // At 60 frames per second step rises by about 0.33 per frame, so the fill completes in
            // about three frames.
            step += 20 * Time.deltaTime;
            pointer.fillAmount = Mathf.Lerp(pointer.fillAmount, step, step);
            yield return null;
        }
        StopCoroutine("SetPointer");
        yield return null;

    }

    public void SetCarRotation(float dir)
    {

        rot = m_Rigidbody.rotation.eulerAngles;
        rot.y += dir;

        angle = Quaternion.Euler(rot);

        // Reading the Euler angles back wraps the yaw into 0–360, e.g. 350 + 20 gives 10.
        rot = angle.eulerAngles;
        angleDeg = rot.y;
        angleDeg = ClampAngle(angleDeg, -75, 75);

    }

    public float ClampAngle(float angle, float min, float max)
    {
        // Maps yaw above 180 to a negative value so the clamp treats it as a left turn: 300
        // becomes -60, and 200 becomes -160, which clamps to -75.
        if (angle > 180)
        {
            angle -= 360f;
        }
        return Mathf.Clamp(angle, min, max);

    }
}
