/*
 * Player-controlled root that owns itself from Awake and turns about z with the arrow keys.
 */
using UnityEngine;

public class PlayerBase : Connectable {

	public float speed;

	void Awake() {
		ConnectedPlayerBase = this;
	}

	void Update() {
		float direction = 0;
		if (Input.GetKey(KeyCode.LeftArrow)) {
			direction = 1;
		}
		if (Input.GetKey(KeyCode.RightArrow)) {
			// When both arrows are held, right wins because it is checked last.
			direction = -1;
		}

		if (direction != 0) {
			float delta = speed * direction * Time.deltaTime;
            Rotate(delta);
		}
	}

	public void Rotate(float delta) {
		transform.Rotate(0, 0, delta);
	}
}
