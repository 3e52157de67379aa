/*
 * Timer lowered by scaled frame time; Update returns true once TimeLeft reaches zero and keeps
 * lowering it after that.
 */
using UnityEngine;

public class Countdown {

	public float TimeLeft { get; set; }

	public Countdown(float seconds) {
		TimeLeft = seconds;
	}

	public bool Update() {
		TimeLeft -= Time.deltaTime;
		return TimeLeft <= 0;
	}

	public void Reset(float seconds) {
		TimeLeft = seconds;
	}
}
