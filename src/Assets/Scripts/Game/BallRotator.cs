/*
 * Spins its children around itself, drifts toward the origin and destroys itself once no children
 * remain.
 */
using UnityEngine;

public class BallRotator : MonoBehaviourBase {

	void Update() {
		if (transform.childCount == 0) {
			Destroy(gameObject);
			return;
		}
		transform.Rotate(0, 0, GameManager.Instance.ballRotatorSpeed * Time.deltaTime);
		transform.position -= transform.position.normalized * (GameManager.Instance.ballPull * Time.deltaTime);
	}
}
