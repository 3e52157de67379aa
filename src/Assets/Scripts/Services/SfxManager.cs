/*
 * Offers one play method per game sound, each handing its serialized clip or clip array to the
 * base PlaySound.
 */
using UnityEngine;

public class SfxManager : SfxManagerBase<SfxManager> {

	[SerializeField] private AudioClipWithVolume buttonHovered;
	[SerializeField] private AudioClipWithVolume buttonClicked;
	[SerializeField] private AudioClipWithVolume[] connection;
	[SerializeField] private AudioClipWithVolume[] vanished;
	[SerializeField] private AudioClipWithVolume gameOver;

	public void PlayButtonClicked() {
		PlaySound(buttonClicked);
	}
	
	public void PlayButtonHovered() {
		PlaySound(buttonHovered);
	}

	public void PlayConnection() {
		PlaySound(connection);
	}

	public void PlayVanished(int index) {
		// The index wraps around the array, so 7 with three clips plays clip 1. An empty array
		// makes the modulo throw DivideByZeroException.
		PlaySound(vanished[index % vanished.Length]);
	}

	public void PlayGameOver() {
		PlaySound(gameOver);
	}
}
