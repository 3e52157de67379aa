/*
 * A coloured ball that drifts toward the origin while it has no parent. When a new connection
 * succeeds while ConnectedPlayerBase is set, it gathers the linked balls of its colour. If there
 * are at least sameCountNeeded of them, it removes them all, plays the vanish sound and scores
 * their count.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ball : Connectable {

	public Color[] ballColors;

	private int colorIndex;

	public void Init(int colorIndex) {
		this.colorIndex = colorIndex;
		GetComponent<SpriteRenderer>().color = ballColors[colorIndex];
	}

	void Update() {
		if (transform.parent == null) {
			transform.position -= transform.position.normalized * (GameManager.Instance.ballPull * Time.deltaTime);
		}
	}

	public override bool AddConnection(Connectable otherConnectable) {
		if (!base.AddConnection(otherConnectable)) {
			return false;
		}
		if (ConnectedPlayerBase != null) {
			List<Ball> group = new List<Ball>();
			CollectSameColored(group);
			if (group.Count >= GameManager.Instance.sameCountNeeded) {
				foreach (Ball ball in group) {
					ball.Remove();
				}
				SfxManager.Instance.PlayVanished(colorIndex);
				GameManager.Instance.BallsScored(group.Count);
			}
		}
		return true;
	}

	/// <summary>
	/// Depth-first walk over connections; the Contains check keeps each ball once and stops cycles.
	/// </summary>
	private void CollectSameColored(List<Ball> group) {
		group.Add(this);
		foreach (Connectable connectable in ConnectedConnectables) {
			Ball ball = connectable as Ball;
			if (ball != null && ball.colorIndex == colorIndex && !group.Contains(ball)) {
				ball.CollectSameColored(group);
			}
		}
	}
}
