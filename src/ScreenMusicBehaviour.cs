/*
 * Plays a screen's music clip through an audio source and fades it out, copying the fade level
 * into the Animator's MusicFade parameter. At start it hands itself to every MusicState behaviour
 * on that Animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenMusicBehaviour : MonoBehaviour {

	public AudioSource speaker;
	public AudioClip music;

	private Animator machine;

	private void Awake()
	{
		machine = GetComponent<Animator> ();
	}

	private void Start()
	{
		foreach (MusicState behaviour in machine.GetBehaviours<MusicState>()) {
			behaviour.music = this;
		}
	}
	
	private void Update () {
	}

	private bool hasMusic()
	{
		return null != speaker && null != music;
	}

	public void Play()
	{
		if (hasMusic ()) {
			if (speaker.isPlaying) {
				speaker.Stop ();
			}

			speaker.clip = music;
			speaker.volume = GameSettings.settings.Options.volume;
			speaker.Play ();
			machine.SetFloat ("MusicFade", 1f);
		}
	}

	public void Stop(float duration)
	{
		if (hasMusic ()) {
			StartCoroutine (FadeOutMusic (duration));
		}
	}

	private IEnumerator FadeOutMusic(float duration)
	{
		float volume = speaker.volume;
		float delta = duration;
		float fade = 1f;

		while (delta > 0f) {
			delta -= Time.deltaTime;
			// Example: with duration 2, after 1.5 seconds fade is 0.25, so the volume is a quarter
			// of its starting value.
			fade = Mathf.Clamp01(delta / duration);

			speaker.volume = volume * fade;
			machine.SetFloat ("MusicFade", fade);
			yield return null;
		}
	}
}
