/*
 * Plays music and one-shot sounds through one shared AudioSource, held by a lazily created
 * singleton. playBGM loads a track by name and swaps it in with a half-second fade out and fade
 * in. That swap only advances while something calls update each frame with the elapsed time.
 */
using UnityEngine;

public class AudioManager {

    private const float AudioFadeTime = 0.5f;

    /// <summary>
    /// Set by setSource; playBGM, the one-shot methods and update do nothing while it is null.
    /// </summary>
    public static AudioSource audioSource;

    private string nowBGMName = string.Empty;
    private AudioClip nowClip = null;
    private float timer = 0f;
    private bool volumeFadeIn = false;
    private bool volumeFadeOut = false;
    private AudioManager()
    {
    }
    private static AudioManager mInstance = null;
    public static AudioManager instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new AudioManager();
            }
            return mInstance;
        }
    }

    public void setSource(AudioSource source)
    {
        audioSource = source;
        // Clearing the name lets playBGM start a track even if it matches the last one requested.
        nowBGMName = string.Empty;
    }

    #region Audio Clip Control
    public void PlayBGM(AudioClip bgmAudio, bool bLoop = false)
    {
        audioSource.clip = bgmAudio;
        audioSource.loop = bLoop;
        audioSource.Play();
    }

	public void playBGM(string name)
	{
		// Asking for the track already playing does nothing. A new track is loaded by name and
		// switched in by update's fade out and fade in.
		if(audioSource == null || nowBGMName == name) { return; }
        nowBGMName = name;
		onLoadedBGM(Resources.Load(name, typeof(AudioClip)));
	}

    


    public void PlaySFX(AudioClip sfxAudio)
    {
        audioSource.PlayOneShot(sfxAudio);
    }

	public void stopBGM()
	{
		nowBGMName = string.Empty;
		audioSource.clip = null;
		audioSource.Stop();
	}

	private void onLoadedBGM( Object obj, params object [] args ) {
		AudioClip clip = (AudioClip)obj;
		if ( clip == null ) {
			return;
		}
		
		volumeFadeIn = false;
		// The new clip is only stored here; update fades the current track out before starting it.
		volumeFadeOut = true;
        timer = 0;

		nowClip = clip;		
	}

	private void playAudio( AudioClip clip ) {
		if ( audioSource == null ) {
			return;
		}
		audioSource.clip = clip;
		audioSource.loop = true;
		audioSource.Play ();
	}

	/// <summary>
	/// Loads the clip by name and plays it once, so the sounds UIButton sets by name are heard.
	/// </summary>
	public void playOneShotAudio ( string name ) {
		onLoadedAudioClip(Resources.Load(name, typeof(AudioClip)));
    }

	public void playOneShotAudio(AudioClip clip)
	{
		if (clip == null) { return; }
		if (audioSource == null) { return; }
		audioSource.PlayOneShot(clip);
	}
	
	private void onLoadedAudioClip( Object obj, params object [] args ) {
		AudioClip clip = (AudioClip)obj;
		if ( clip == null ) {
			return;
		}
		
		if ( audioSource == null ) {
			return;
		}
		
		audioSource.PlayOneShot(clip);
	}
    #endregion

    public void update( float deltaTime ) {
		if ( audioSource == null ) {
			return;
		}
		
		if ( volumeFadeOut ) {
			// Example with deltaTime 0.1: volume goes 1, 0.8, 0.6, 0.4, 0.2. On the frame timer
			// reaches 0.5, the stored clip starts looping and the fade-in begins, with its timer
			// already at 0.1 after the add below. The fade-out always starts from volume 1.
			if ( timer >= AudioFadeTime ) {
				volumeFadeOut = false;
				playAudio(nowClip);
				
				volumeFadeIn = true;
				timer = 0;
			}
			else {
				audioSource.volume = 1 - ( timer / AudioFadeTime );
			}
			
			timer += deltaTime;
		}
		else if ( volumeFadeIn ) {
			// The fade-in ends at full volume.
			if ( timer >= AudioFadeTime ) {
				audioSource.volume = 1;
				volumeFadeOut = false;
				volumeFadeIn = false;
				timer = 0;
			}
			else {
				audioSource.volume = ( timer / AudioFadeTime );
			}
			
			timer += deltaTime;
		}
	}
}
