/*
 * Uses two AudioSources: the object's own (or a newly added) looping one for music, and a second
 * added one for one-shot sounds. StartMusic remembers the mode, so a later call with
 * MusicMode.unknown, as ToggleMusic makes, resumes it. Every volume change goes through FadeMusic,
 * which kills any running fade before starting its own.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Sounds and music of the "Audio" object. The static face does nothing when that object is
/// absent; the sound and music choices are kept in UserPrefs.
/// </summary>
public class Audio : MonoBehaviour
{
	/// <summary>
	/// Cached component, looked up again by name whenever it is missing or destroyed.
	/// </summary>
	private static Audio instance;
	private static GameObject parentObject;
	private const string soundPPKey = "sound";
	private const string musicPPKey = "music";
	static MusicMode lastMusicMode = MusicMode.unknown;

	public AudioClip soundButton;
	public AudioClip soundPoint;
	public AudioClip soundLife;
	public AudioClip soundUnlockLevel;
	public AudioClip musicMenu;
	public AudioClip musicGame;
	public float musicVolume = 1f;

	AudioSource soundSource;
	AudioSource musicSource;
	Tweener tweenMusic;


	/// <summary>
	/// Searches by name only while no live instance is cached; Unity's overloaded bool check also
	/// treats a destroyed component as missing, so it is searched again then.
	/// </summary>
	public static Audio GetInstance() {
		if (!instance) {
			parentObject = GameObject.Find("Audio");
			if (parentObject != null) {
				instance = parentObject.GetComponent<Audio>();
			}
		}
		return instance;
	}

	void Awake() {
		// Reuses an AudioSource already on the object for music, adding one if there is none.
		musicSource = GetComponent<AudioSource>();
		if (musicSource == null)
			musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.playOnAwake = false;
		musicSource.loop = true;
		// Sounds always get a separate added source, so PlayOneShot never replaces the music clip.
		soundSource = gameObject.AddComponent<AudioSource>();
		soundSource.playOnAwake = false;
	}


	public static bool isEnabledSound {
		get { return UserPrefs.getBool(soundPPKey, true); }
	}

	public static bool isEnabledMusic {
		get { return UserPrefs.getBool(musicPPKey, true); }
	}

	public static void ToggleSound() {
		// Writes the flipped value and saves at once.
		UserPrefs.setBool(soundPPKey, !isEnabledSound);
		UserPrefs.Save();
	}

	public static void ToggleMusic() {
		UserPrefs.setBool(musicPPKey, !isEnabledMusic);
		UserPrefs.Save();

		// Re-reads the value just saved: switched on, the last music mode resumes with no fade;
		// switched off, the music gets a zero-length fade and stops.
		if (isEnabledMusic)
			StartMusic(MusicMode.unknown, 0f);
		else
			StopMusic(0f);
	}

	public static void PlaySound(AudioClip clip, float volume = 1f) {
		// Returns without playing when the object is missing, sound is switched off, or no clip is
		// given.
		if (!GetInstance() || !isEnabledSound || clip == null) return;

		instance.soundSource.PlayOneShot(clip, volume);
	}

	public static void PlaySoundButton() {
		if (GetInstance()) PlaySound(instance.soundButton);
	}

	public static void PlaySoundPoint() {
		if (GetInstance()) PlaySound(instance.soundPoint);
	}

	public static void PlaySoundUnlockLevel() {
		if (GetInstance()) PlaySound(instance.soundUnlockLevel);
	}

	/// <summary>
	/// MusicMode.unknown resumes the last mode played; the music fades in over fadeDuration.
	/// </summary>
	public static void StartMusic(MusicMode mode, float fadeDuration) {
		// The mode is remembered even when music is off or the object is missing, so switching
		// music on later resumes it; StartMusic(menu, 1) followed by StartMusic(unknown, 0) plays
		// the menu music again.
		if (mode == MusicMode.unknown)
			mode = lastMusicMode;
		lastMusicMode = mode;

		if (!GetInstance() || !isEnabledMusic || mode == MusicMode.unknown) return;

		AudioSource source = instance.musicSource;
		AudioClip clip = (mode == MusicMode.menu) ? instance.musicMenu : instance.musicGame;
		// Restarts from silence only when the clip changes or the source has stopped; the same
		// clip already playing just fades from its current volume to musicVolume.
		if (source.clip != clip || !source.isPlaying) {
			source.clip = clip;
			source.volume = 0f;
			source.Play();
		}
		instance.FadeMusic(instance.musicVolume, fadeDuration, false);
	}

	public static void StopMusic(float fadeDuration) {
		if (!GetInstance()) return;

		// Fades to zero, then stops the source when the fade completes.
		instance.FadeMusic(0f, fadeDuration, true);
	}

	void FadeMusic(float volume, float duration, bool stopAtEnd) {
		// Killing the earlier tween keeps its OnComplete from stopping music that a later
		// StartMusic has begun.
		if (tweenMusic != null)
			tweenMusic.Kill();

		// SetUpdate(true) runs the fade on unscaled time, so it still progresses while
		// Time.timeScale is zero.
		tweenMusic = DOTween.To(() => musicSource.volume, x => musicSource.volume = x, volume, duration).SetUpdate(true).OnComplete(() => {
			if (stopAtEnd)
				musicSource.Stop();
		});
	}
}
