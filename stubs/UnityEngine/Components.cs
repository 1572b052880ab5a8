// Stand-in for Unity's built-in components, part of the plain Unity engine stand-in in stubs/:
// physics bodies and colliders (no terrain, no wheel simulation), audio, animation, camera, UI and
// drag events, with only the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force
    }

    /// <summary>
    /// Moves by velocity each frame unless kinematic; its rotation is its transform's.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 centerOfMass;
        public bool isKinematic;

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        /// <summary>
        /// Changes the velocity by force / mass (1 here) times the frame's time.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>
    /// As a trigger, calls OnTriggerEnter on its object's behaviours when a body's position comes
    /// inside the box.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Contains(Vector3 point)
        {
            Vector3 p = transform.InverseTransformPoint(point) - center;
            return Math.Abs(p.x) <= size.x / 2 && Math.Abs(p.y) <= size.y / 2 && Math.Abs(p.z) <= size.z / 2;
        }
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
    }

    /// <summary>
    /// Grounded unless set otherwise: nothing here lifts a wheel.
    /// </summary>
    public class WheelCollider : Collider
    {
        public bool isGrounded = true;
        public WheelFrictionCurve forwardFriction, sidewaysFriction;
    }

    public class AudioClip : Object
    {
        public float length;

        /// <summary>
        /// A silent clip of lengthSamples / frequency seconds.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays for the clip's length on unscaled time, a loop until stopped.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float pitch = 1f, volume = 1f;
        public AudioMixerGroup outputAudioMixerGroup;

        bool m_Playing;
        float m_PlayEnd, m_OneShotEnd;
        string m_OneShotName;

        bool playRuns => m_Playing && (loop || Time.unscaledTime < m_PlayEnd);

        public bool isPlaying => gameObject.activeInHierarchy && (playRuns || Time.unscaledTime < m_OneShotEnd);

        /// <summary>
        /// For the start's screen: the clip Play started, else the last one-shot's while it lasts.
        /// </summary>
        public string playingName => playRuns ? clip.name : m_OneShotName;

        public void Play()
        {
            m_Playing = clip;
            m_PlayEnd = Time.unscaledTime + (clip ? clip.length : 0f);
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShotEnd = 0f;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (!oneShot)
                return;
            m_OneShotEnd = Math.Max(m_OneShotEnd, Time.unscaledTime + oneShot.length);
            m_OneShotName = oneShot.name;
        }
    }

    public class Animator : Behaviour
    {
        internal string trigger;

        public void SetTrigger(string name) => trigger = name;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => Engine.all.OfType<Camera>().FirstOrDefault(c => c && c.enabled && c.gameObject.activeInHierarchy);
    }

    public class Material : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_Listeners.Add(call);
        public void Invoke() => m_Listeners.ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
