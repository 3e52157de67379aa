/*
 * Runs a round. Update spawns a triangle of three linked balls on a timer outside the playing
 * field, puts them under a new BallRotator, and doubles the time scale while Space is held.
 * Connectable reports owner changes through WasConnectedToBase and WasDisconnectedFromBase. A ball
 * that gets attached while at or past the field rim is queued, and the next unpaused Update ends
 * the game by setting the time scale to 0. BallsScored raises the score and the difficulty, then
 * releases every ball from the base. Escape or the restart tap reloads the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;

public class GameManager : SingletonMonoBehaviour<GameManager> {

	public float ballsPerSecond;
	public float addBallsPerSecond;
	public Ball ballPrefab;
	public BallRotator ballRotatorPrefab;
	public float playingFieldRadius;

	public GameObject gameOver;
	public GameObject pressToRestart;
	public Text scoreText;

	private Countdown ballCountdown;

	private int score;

	public Transform playingField;

	public float rotationMultiplier = 2;
	public float ballRotatorSpeed = 1;
	public float ballPull = 1;

	public int sameCountNeeded = 5;

	public float addPull = 0.05f;
	/// <summary>
	/// Each score multiplies both increments by these factors. With 0.7, addPull goes 0.05, 0.035,
	/// 0.0245…, so ballPull can rise by at most 0.05 / 0.3 ≈ 0.167 in total.
	/// </summary>
	public float addBallsPerSecondDecayMultiplier = 0.7f;
	public float addPullDecayMultiplier = 0.7f;

	public float extraSpawnDistance = 0.2f;

	public TapGesture tapRestart;
	public TapGesture tapMusic;
	public TapGesture tapSfx;

	/// <summary>
	/// Pieces that were attached to the base outside the allowed radius; they are removed again if
	/// they detach first.
	/// </summary>
	private List<Connectable> offendingConnectables = new List<Connectable>();

	void Awake() {
		ballPrefab.gameObject.SetActive(false);
		ballRotatorPrefab.gameObject.SetActive(false);
		// The spawn interval is the reciprocal of the rate, so 2 balls per second gives 0.5 s.
		ballCountdown = new Countdown(1f / ballsPerSecond);
		ballCountdown.TimeLeft = 0;

		tapRestart.Tapped += OnRestart;
		tapMusic.Tapped += OnMusic;
		tapSfx.Tapped += OnSfx;
		// The keyboard restart hint is shown only on non-mobile platforms.
		pressToRestart.SetActive(!Application.isMobilePlatform);
	}

	void Start() {
		MusicManager.Instance.PlayIngameSong();	
	}

	void OnMusic(object sender, EventArgs e) {
		Settings.Instance.Music = !Settings.Instance.Music;
	}

	void OnSfx(object sender, EventArgs e) {
		Settings.Instance.Sfx = !Settings.Instance.Sfx;
	}

	void OnRestart(object sender, EventArgs e) {
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
	}

	void Update() {
		// The timeScale guard keeps offenders queued while paused. GameOver sets the scale to 0,
		// so later additions cannot trigger it again.
		if (Time.timeScale > 0 && offendingConnectables.Count > 0) {	
			offendingConnectables.Clear();
			GameOver();
		}

		if (Input.GetKeyDown(KeyCode.Escape)) {
			Time.timeScale = 1;
			Application.LoadLevel(Application.loadedLevel);
			return;
		} else if (ballCountdown.Update()) {
			ballCountdown.Reset(1f / ballsPerSecond);
			// Spawn distance example: a field radius of 4, a ball radius of 0.25 and an extra of
			// 0.2 give 4 + 0.75 + 0.2 = 4.95 from the centre.
			float distance = playingFieldRadius + ballPrefab.Radius * 3f + extraSpawnDistance;
			Vector2 spawnPosition = MathUtil.RandomOnUnitCircle * distance;
			float baseAngle = UnityEngine.Random.Range(0, Mathf.PI * 2);
			// The three balls sit 120° apart, one ball radius from spawnPosition.
			float deltaAngle = Mathf.PI * 2f / 3f;
			float deltaDistance = ballPrefab.Radius;

			Ball a = SpawnBall(spawnPosition, baseAngle, deltaDistance);
			Ball b = SpawnBall(spawnPosition, baseAngle + deltaAngle, deltaDistance);
			Ball c = SpawnBall(spawnPosition, baseAngle - deltaAngle, deltaDistance);

			// Three links close the triangle. None of the new balls has an owner yet, so the owner
			// propagation stops at once.
			a.AddConnection(b);
			b.AddConnection(c);
			c.AddConnection(a);

			BallRotator ballRotator = MonoBehaviourBase.InstantiatePrefab(ballRotatorPrefab);
			ballRotator.gameObject.SetActive(true);
			ballRotator.transform.position = spawnPosition;
			// Balls ride the rotator until gaining an owner, at which point the
			// ConnectedPlayerBase setter reparents them.
			a.transform.parent = ballRotator.transform;
			b.transform.parent = ballRotator.transform;
			c.transform.parent = ballRotator.transform;
		}
		if (Input.GetKeyDown(KeyCode.Space)) {
			// The scale is doubled on press and halved on release; at 0 (game over) both leave it
			// at 0.
			Time.timeScale *= 2;
		}
		if (Input.GetKeyUp(KeyCode.Space)) {
			Time.timeScale /= 2;
		}
	}

	private Ball SpawnBall(Vector3 position, float offsetAngle, float offsetDistance) {
		position = position + new Vector3(Mathf.Cos(offsetAngle), Mathf.Sin(offsetAngle)) * offsetDistance;
		Ball ball = MonoBehaviourBase.InstantiatePrefab(ballPrefab);
		ball.gameObject.SetActive(true);
		// Integer Random.Range excludes its maximum, so the index always lies within ballColors.
		ball.Init(UnityEngine.Random.Range(0, ballPrefab.ballColors.Length));
		ball.transform.position = position;
		return ball;
	}

	public void BallsScored(int count) {
		// The score rises by exactly one per call.
		int scoreGain = 1;

		score += scoreGain;
		scoreText.text = score.ToString();

		ballsPerSecond += addBallsPerSecond;

		ballPull += addPull;

		addBallsPerSecond *= addBallsPerSecondDecayMultiplier;
		addPull *= addPullDecayMultiplier;

		PlayerBase playerBase = FindObjectOfType<PlayerBase>();
		// Clearing each ball's owner spreads through its links, including to the base itself, and
		// unqueues those pieces. The next line gives the base its own ownership back and spreads
		// it to whatever still links to it.
		foreach (Ball ball in playerBase.GetComponentsInChildren<Ball>()) {
			ball.ConnectedPlayerBase = null;
		}
		playerBase.ConnectedPlayerBase = playerBase;
	}

	public void GameOver() {
		gameOver.SetActive(true);
		MusicManager.Instance.Stop();
		SfxManager.Instance.PlayGameOver();
		Time.timeScale = 0;
	}

	public void WasConnectedToBase(Connectable connectable) {
		// This local shadows the playingFieldRadius field and is taken from the field's scale. The
		// distance is measured from the world origin.
		float playingFieldRadius = playingField.transform.localScale.x / 2;
		float connectableRadius = connectable.Radius;
		float distanceFromCenter = connectable.transform.position.magnitude;
		// Example: a rim of 4 and a piece radius of 0.25 flag any centre at 3.75 or more, so 3.8
		// offends.
		if (distanceFromCenter >= playingFieldRadius - connectableRadius) {
			offendingConnectables.Add(connectable);
		}
	}

	public void WasDisconnectedFromBase(Connectable connectable) {
		offendingConnectables.Remove(connectable);
	}
}
