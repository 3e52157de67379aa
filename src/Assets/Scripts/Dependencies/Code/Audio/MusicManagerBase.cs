/*
 * Plays songs on the GameObject's AudioSource and reapplies the Music setting every frame, so
 * turning it off mutes a song already playing.
 */
using UnityEngine;

public class MusicManagerBase<T> : SingletonMonoBehaviour<T> where T : MonoBehaviourBase {

	protected AudioSource audioSource {
		get {
			return GetComponent<AudioSource>();
		}
	}

	void Update() {
		audioSource.mute = !Settings.Instance.Music;
	}

	public void SwitchToSong(AudioClip clip, float startTime, bool loop) {
		audioSource.mute = !Settings.Instance.Music;
		audioSource.clip = clip;
		audioSource.time = startTime;
		audioSource.loop = loop;
		audioSource.Play();
	}
}
