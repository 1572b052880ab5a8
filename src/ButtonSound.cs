/*
 * Plays the assigned clip once per PlayOneShot call, through an AudioSource that Start adds; with
 * no clip assigned, calls do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour {

	public AudioClip _buttonSound;
	public AudioSource _buttonAudioSource;

    // Use this for initialization
    void Start () {

        _buttonAudioSource = gameObject.AddComponent<AudioSource>();

    }

    public void PlayOneShot()
    {
        if (_buttonSound)
        {
            _buttonAudioSource.PlayOneShot(_buttonSound);
        }
    }
}
