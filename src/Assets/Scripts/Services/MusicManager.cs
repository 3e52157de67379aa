/*
 * Plays the single in-game clip through the base class, and stops by halting the AudioSource and
 * clearing its clip.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicManager : MusicManagerBase<MusicManager> {

	[SerializeField] private AudioClip ingame;

	public void PlayIngameSong() {
		SwitchToSong(ingame, 0, true);
	}

	public void Stop() {
		audioSource.Stop();
		audioSource.clip = null;
	}

}
