/*
 * Turns the player base by dragging. Each pan step maps the previous and current screen points to
 * world space, takes their angles about the world origin, and rotates the base by the signed
 * difference times rotationMultiplier.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;

public class TouchPlayerBase : MonoBehaviourBase {

	private PanGesture panGesture;

	private Camera mainCamera;

	private PlayerBase playerBase;

	void Awake() {
		mainCamera = Camera.main;
		panGesture = GetComponent<PanGesture>();
		panGesture.Panned += OnPanned;
		playerBase = FindObjectOfType<PlayerBase>();
	}

	private void OnPanned(object sender, EventArgs eventArgs) {
		// Drags are ignored while the game is paused.
		if (Time.timeScale == 0) {
			return;
		}
		Vector2 prevWorldPosition = mainCamera.ScreenToWorldPoint(panGesture.PreviousScreenPosition);
		Vector2 worldPosition = mainCamera.ScreenToWorldPoint(panGesture.ScreenPosition);
		float prevAngle = prevWorldPosition.GetAngleDeg();
		float angle = worldPosition.GetAngleDeg();
		//the rotation
		float rotation = Mathf.DeltaAngle(prevAngle, angle);
		// DeltaAngle takes the short way round: going from 350° to 10° gives 20, not −340.
		playerBase.Rotate(rotation * GameManager.Instance.rotationMultiplier);
	}
}
