/*
 * Keeps one persistent object whose own AudioSource plays music and plain effects, while its first
 * child's AudioSource plays effects at a chosen volume. Awake stores both sources in static
 * fields. The static play methods therefore work only after Awake has run and only with that
 * hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundSystem : MonoBehaviour {

    public static AudioSource sAudio = null;
    public static AudioSource sAudioWithVolume;

    private static SoundSystem mInstance;

    public static List<AudioClip> LoopingSFX;

	// Use this for initialization

	void Awake ()
	{
		// Keeps the object across scene loads so the static sources stay valid.
		DontDestroyOnLoad(this);

        sAudio = audio;
        sAudioWithVolume = transform.GetChild(0).GetComponent<AudioSource>();

        Debug.Log(sAudioWithVolume.gameObject.name);
	}

    void Start()
    {
       
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public static void PlayBGM(AudioClip bgmAudio, bool bLoop = true)
    {
        if (sAudio)
        {
            sAudio.clip = bgmAudio;
            // Looping defaults to true, so music repeats unless the caller passes false.
            sAudio.loop = bLoop;
            sAudio.Play();
        }
    }


    public static void StopBGM()
    {
        sAudio.Stop();
    }

    public static void PlaySFX(AudioClip sfxAudio)
    {
        sAudio.volume = 1;
        sAudio.PlayOneShot(sfxAudio);
    }

    public static void PlaySFX(AudioClip sfxAudio, float volume)
    {
        sAudioWithVolume.volume = 1;
        sAudioWithVolume.PlayOneShot(sfxAudio, volume);
    }
}
