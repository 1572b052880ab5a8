using UnityEngine.Audio;
using UnityEngine;
using GolfCarController;

/// <summary>
/// Class used to control both the acceleration and idle engine sounds of the cart
/// Also controls the skid and hit sounds that occur.
/// </summary>
[RequireComponent(typeof(CarControllerDrived))]
public class PlayCarSound : MonoBehaviour{
	
	// Public audio clip variables used for defining how the cart will sound
	public AudioClip accelClip;
	public AudioClip idleClip;
	public AudioClip groundHitClip;
    public AudioClip treeHitClip;
    public AudioClip vlcHitClip;
    public AudioClip rockHitClip;

    // Pitch values for the sounds
    public float accelPitch;
	public float idlePitch;
	public float groundHitPitch;
	public float hitPitch;

    // Mixer for combining all in-game sounds before playing
	public AudioMixerGroup mixer;

    // Private audio source variables
	private AudioSource accelerationSound;
	private AudioSource idleSound;
	private AudioSource groundHitSound;
	private AudioSource hitSound;

    // Array of audio sources that contain the skid sounds 
	public AudioSource[] skidSound;
	
    // Reference to the cart controller script on the cart
	private GolfCarController.CarControllerDrived m_carController;
	
    public float maxAccelPitch;
    public float minAccelPitch;

	//Called after the scene is initialized but before the first frame of play
	void Start () {
		
		// Create a parent gameobject to hold the acceleration noise source
		GameObject accelSound = new GameObject ("Acceleration Sound");
		// Parenting to the cart makes the source follow it and be destroyed with it.
		accelSound.transform.parent = gameObject.transform;
		
		// Add an audiosource to the acceleration sound source and make it loop with the assigned clip
		accelerationSound = accelSound.AddComponent<AudioSource> ();
		// The loop is set up here but not started; Update starts it.
		accelerationSound.loop = true;
		accelerationSound.clip = accelClip;
		accelerationSound.outputAudioMixerGroup  = mixer;
		
		// Create a parent gameobject to hold the deceleration/idle noise source
		GameObject idleSoundObject = new GameObject ("Idle Sound");
		idleSoundObject.transform.parent = gameObject.transform;

        // Add an audiosource to the idle sound source and make it loop with the assigned clip
        idleSound = idleSoundObject.AddComponent<AudioSource>();
        idleSound.loop = true;
        idleSound.clip = idleClip;
        idleSound.outputAudioMixerGroup = mixer;

        // Create a parent gameobject to hold the sound assosciated with landing on the ground
        GameObject groundHitSoundObject = new GameObject ("Ground Hit Sound");
		groundHitSoundObject.transform.parent = gameObject.transform;
		
		groundHitSound = groundHitSoundObject.AddComponent<AudioSource> ();
		groundHitSound.clip = groundHitClip;

        // Create a parent gameobject to hold the sound of hitting an obstacle
		GameObject hitSoundObject = new GameObject ("Hit Sound");
		hitSoundObject.transform.parent = gameObject.transform;
		hitSound = hitSoundObject.AddComponent<AudioSource> ();
		
		// Grab all the AudioSources from the cart, which are all the skid sounds
		skidSound = GameManager.instance.car.gameObject.GetComponentsInChildren<AudioSource>();
		
		// Grab the cart controller
		m_carController = this.GetComponent<CarControllerDrived>();
    }

    /// <summary>
    /// Pitch rises linearly from maxAccelPitch at rest by minAccelPitch at topSpeed. For example, 1
    /// + (20 / 40) * 0.5 = 1.25. topSpeed must be non-zero.
    /// </summary>
    public void SetCarAccelPitch(float currentSpeed, float topSpeed)
    {
        // Sets the pitch of the acceleration sound from the current speed
        accelerationSound.pitch = maxAccelPitch + (currentSpeed / topSpeed) * minAccelPitch;
    }

	// Update is called once per frame
	void Update () {

        // If the game is in play and the engine sound is not playing then start it, with the idle loop
		if (GameManager.instance.gameState == GameManager.GameState.start && !accelerationSound.isPlaying) {
			accelerationSound.clip = accelClip;
			accelerationSound.Play();
			idleSound.Play();
 
		}
	}
	
	// Function used to create the ground hit sound
	public void PlayGroundHitSound () {
		groundHitSound.volume = 0.5f;
		// The pitch is randomised between groundHitPitch and 1.5 above it so repeated landings
		// don't sound identical.
		groundHitSound.pitch = UnityEngine.Random.Range(groundHitPitch, groundHitPitch + 1.5f);
        groundHitSound.PlayOneShot(groundHitClip);
	}

    // Function used to create the hit sound when hitting an obstacle
    public void PlayHitSound(string hitType) {
        
		// Matching is exact and case-sensitive. Any other hitType plays nothing.
		switch (hitType)
        {
			case "VLC":
                {
		            // All three hit types share the ground-hit source. While it is playing, a new
		            // hit is dropped instead of layered.
		            groundHitSound.volume = 0.5f;
		            groundHitSound.pitch = hitPitch;
		            if (!groundHitSound.isPlaying)
                    {
			            groundHitSound.PlayOneShot(vlcHitClip);
		            }

                    break;

                }

			case "Tree":
                {
		            groundHitSound.volume = 0.5f;
		            groundHitSound.pitch = hitPitch;
					if (!groundHitSound.isPlaying) {

						groundHitSound.PlayOneShot (treeHitClip);

					}

                    break;
                
                }

            case "Rock":
                {
		            groundHitSound.volume = 0.5f;
		            groundHitSound.pitch = hitPitch;
		            if (!groundHitSound.isPlaying)
                    {
			            groundHitSound.PlayOneShot(rockHitClip);
		            }

                    break;

                }
			
			default:
                {

                    break;

                }

		}
	}

    // Function used to stop the play of all sounds
    public void MuteAllCarSounds () {
        // Every source is stopped as well as muted, so unmuting alone does not resume them.
        if (skidSound.Length > 0) {
            foreach (AudioSource source in skidSound) {
                source.mute = true;
                source.Stop();
            }
        }
        // A destroyed Unity object tests false, so each source is skipped if it was never created
        // or has been removed.
        if (accelerationSound) {
            accelerationSound.mute = true;
            accelerationSound.Stop();
        }
        if (idleSound) {
            idleSound.mute = true;
            idleSound.Stop();
        }
        if (groundHitSound) {
            groundHitSound.mute = true;
            groundHitSound.Stop();
        }
        if (hitSound) {
            hitSound.mute = true;
            hitSound.Stop();
        }
    }

    /// <summary>
    /// This only clears mute. Looping sources stay stopped until something calls Play again.
    /// </summary>
    public void UnMuteAllCarSounds() {
        if (skidSound.Length > 0) {
            foreach (AudioSource source in skidSound) {
                source.mute = false;
            }
        }
        if (accelerationSound) {
            accelerationSound.mute = false;
        }
        if (idleSound) {
            idleSound.mute = false;
        }
        if (groundHitSound) {
            groundHitSound.mute = false;
        }
        if (hitSound) {
            hitSound.mute = false;
        }
    }
}
