using UnityEngine;

namespace GolfCarController
{
    /// <summary>
    /// The game's cart: CarForce's rotation, ±75° clamp, launch gauge and drive, with the wheel
    /// friction and the three-value input that the game's input handlers use.
    /// </summary>
    public class CarControllerDrived : CarForce
    {
        public float steerHealper;

        /// <summary>
        /// (1, 1, 0) drives the cart; (-1, -1, 0) holds it still.
        /// </summary>
        public void SetInput(float steering, float accel, float footBrake)
        {
            SetInput(accel);
        }

        public void ChangeForwardFriction(float extremumSlip, float extremumValue, float asymptoteSlip, float asymptoteValue, float stiffness)
        {
            foreach (WheelCollider wheel in m_WheelCollider)
            {
                wheel.forwardFriction = Curve(extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness);
            }
        }

        public void ChangeSideWaysFriction(float extremumSlip, float extremumValue, float asymptoteSlip, float asymptoteValue, float stiffness)
        {
            foreach (WheelCollider wheel in m_WheelCollider)
            {
                wheel.sidewaysFriction = Curve(extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness);
            }
        }

        WheelFrictionCurve Curve(float extremumSlip, float extremumValue, float asymptoteSlip, float asymptoteValue, float stiffness)
        {
            return new WheelFrictionCurve { extremumSlip = extremumSlip, extremumValue = extremumValue, asymptoteSlip = asymptoteSlip, asymptoteValue = asymptoteValue, stiffness = stiffness };
        }

        // The engine pitch follows the speed, with the drive speed as the top speed.
        void LateUpdate()
        {
            GetComponent<PlayCarSound>().SetCarAccelPitch(GetComponent<Rigidbody>().velocity.magnitude, amount);
        }
    }
}
