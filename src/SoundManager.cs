/*
 * Keeps one audio object alive across scene loads and plays music and effects through it. Awake
 * keeps the first instance and destroys any later copy. The kept one adds a plain source on itself
 * for the level result and objective clips. It also creates five child objects, each with its own
 * source for background music, whistle, crowd roar, ability and unlock sounds, so these can
 * overlap without cutting each other off. StopSound and ResumeSound mute or unmute the background
 * source plus whatever array FindAllSources last collected, and changeSoundAccordingToScene
 * switches the background music by scene name.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the surviving copy in Awake; other scripts reach the manager through this field.
    /// </summary>
    public static SoundManager instance;
    public AudioClip levelCompleteSound;
    public AudioClip levelFailSound;
    public AudioClip objectiveCompleteAchievedSound;
    public AudioClip menuAudioClip;
    public AudioClip gamePlayAudioClip;
    public AudioClip refreeSoundClip;
    public AudioClip crowdRoarOnGoal;
    public AudioClip abilityClickSound;
    public AudioClip unlockCharacterSound;


    public AudioSource backgroundSoundSource;
    public AudioSource refreeSoundSource;
    public AudioSource crowdRoarSource;
    public AudioSource abilitySoundSource;
    public AudioSource unlockSoundSource;

    AudioSource audioSource;
    public AudioSource[] allSources;
    void Awake()
    {
        Debug.Log("sound manager awake called");
        // A second manager finds instance already set to another object and removes its own
        // GameObject, so only the first one keeps playing.
        if (instance != null && instance != this)
        {
            Debug.Log(" in the null check of sound manager");
            Destroy(gameObject);
            Debug.Log(" in the null check of sound manager after destroys");
        }

        else
        {
            Debug.Log("in the sound manager after check");
            audioSource = gameObject.AddComponent<AudioSource>();

            GameObject sourcesHolder = new GameObject("BackGround Audio");
            sourcesHolder.transform.parent = gameObject.transform;

            backgroundSoundSource = sourcesHolder.AddComponent<AudioSource>();

            // Only the background source loops; every other source here plays one-shot clips.
            backgroundSoundSource.loop = true;
           



            GameObject refreeSourcesHolder = new GameObject("Refree Audio");
            refreeSourcesHolder.transform.parent = gameObject.transform;

            refreeSoundSource = refreeSourcesHolder.AddComponent<AudioSource>();



            GameObject crowdRoarSourcesHolder = new GameObject("Crowd Roar Audio");
            crowdRoarSourcesHolder.transform.parent = gameObject.transform;

            crowdRoarSource = crowdRoarSourcesHolder.AddComponent<AudioSource>();



            GameObject abilitySourcesHolder = new GameObject("Ability Audio");
            abilitySourcesHolder.transform.parent = gameObject.transform;

            abilitySoundSource = abilitySourcesHolder.AddComponent<AudioSource>();




            GameObject unlockSourcesHolder = new GameObject("Unlock Audio");
            unlockSourcesHolder.transform.parent = gameObject.transform;

            unlockSoundSource = unlockSourcesHolder.AddComponent<AudioSource>();



            instance = this;
        }
        DontDestroyOnLoad(gameObject);
    }
    public void FindAllSources()
    {
        // Takes a snapshot of the active AudioSources present at call time; sources created
        // afterwards are not in it and are not muted by StopSound.
        allSources = FindObjectsOfType<AudioSource>();

    }
    public void StopSound()
    {
        Debug.Log(backgroundSoundSource);
        backgroundSoundSource.mute = true;
        // Throws if FindAllSources has not run yet, because allSources is then null.
        foreach (AudioSource audio in allSources)
        {
            // Entries can be null when their objects have been destroyed since the snapshot, for
            // example by a scene change.
            if (audio != null)
            {
                audio.mute = true;
                
            }
        }
    }

    public void ResumeSound()
    {
        backgroundSoundSource.mute = false;
        foreach (AudioSource audio in allSources)
        {
            if (audio != null)
            {
                audio.mute = false;
            }


        }
    }

    public void PlayLevelCompleteSound()
    {
        // A clip left unassigned is skipped instead of played.
        if (levelCompleteSound)
        {
            audioSource.PlayOneShot(levelCompleteSound);
        }
    }
    public void PlayLevelFailedSound()
    {
        if (levelFailSound)
        {
            audioSource.PlayOneShot(levelFailSound);
        }
    }
    public void PlayObjectiveAchievedSound()
    {
        if (objectiveCompleteAchievedSound)
        {
            audioSource.PlayOneShot(objectiveCompleteAchievedSound);
        }
    }

    public void PlayRefreeWhistleSound()
    {
        // These four play on their own child sources, so a whistle can sound over a crowd roar;
        // unlike the three methods above, they do not check that the clip is assigned.
        refreeSoundSource.PlayOneShot(refreeSoundClip);
    }

    public void PlayCrowdRoarOnGoalSound()
    {
        crowdRoarSource.PlayOneShot(crowdRoarOnGoal);
    }

    public void PlayAbilityUsedSound()
    {
        abilitySoundSource.PlayOneShot(abilityClickSound);
    }

    public void PlayUnlockCharacterSound()
    {
        unlockSoundSource.PlayOneShot(unlockCharacterSound);
    }

    public void changeSoundAccordingToScene(string name)
    {
        // Stops any one-shot result sound still playing on the component's own source before the
        // music changes.
        audioSource.Stop();
        Debug.Log("in audio");
        if (name == "MainMenu")
        {
            // With no menu clip set, whatever clip the background source already holds is
            // replayed, and mute is cleared in case StopSound had set it.
            if (menuAudioClip)
            {
                backgroundSoundSource.clip = menuAudioClip;
            }

            backgroundSoundSource.mute = false;
            backgroundSoundSource.Play();
        }
        else if (name == "GamePlay")
        {
            // Any scene name other than these two leaves the background source as it is.
            backgroundSoundSource.Stop();
        }
    }



}
