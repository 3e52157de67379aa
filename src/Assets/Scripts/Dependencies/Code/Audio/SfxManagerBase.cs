/*
 * Plays effects on the GameObject's AudioSource only while Sfx is on; the array overload picks one
 * clip at random.
 */
using UnityEngine;

public class SfxManagerBase<T> : SingletonMonoBehaviour<T> where T : MonoBehaviourBase {

	public void PlaySound(AudioClipWithVolume[] sounds) {
		PlaySound(sounds[Random.Range(0, sounds.Length)]);
	}

	public void PlaySound(AudioClipWithVolume sound) {
		if (Settings.Instance.Sfx) {
			GetComponent<AudioSource>().PlayOneShot(sound.clip, sound.volume);
		}
	}
}
