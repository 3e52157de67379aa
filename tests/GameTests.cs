/*
 * xUnit tests that drive the game with Example.Start and Example.Run, reading the scene for state
 * and the captured console for sounds. The constructor reloads level 0 for each test with time at
 * normal speed and music and effects on. All tests share the static Engine, Time, PlayerPrefs and
 * Console, so the assembly attribute turns off parallel runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	readonly StringWriter speaker = new();
	GameManager Game => GameManager.Instance;
	PlayerBase Base => Object.FindObjectOfType<PlayerBase>();
	float Angle => Base.transform.eulerAngles.z;

	public GameTests() {
		Console.SetOut(speaker);
		// Reset before Start because these values are static and an earlier test may have stopped
		// time or muted sound.
		Time.timeScale = 1;
		Settings.Instance.Music = Settings.Instance.Sfx = true;
		Example.Start("http://localhost:1/");
	}

	/// <summary>
	/// Clones the ball prefab, activates it so it wakes, colours it, puts it on the x axis and
	/// connects it to each given Connectable in turn.
	/// </summary>
	Ball Spawn(int color, float x, params Connectable[] connectTo) {
		var ball = MonoBehaviourBase.InstantiatePrefab(Game.ballPrefab);
		ball.gameObject.SetActive(true);
		ball.Init(color);
		ball.transform.position = new Vector3(x, 0);
		Array.ForEach(connectTo, c => ball.AddConnection(c));
		return ball;
	}

	[Fact]
	public void StartPlaysTheSongAndShowsPressToRestart() {
		Example.Run("wait", "1");
		Assert.Contains("♪ play ingame (loop)\n", speaker.ToString());
		Assert.True(Game.pressToRestart.activeSelf && !Game.gameOver.activeSelf);
	}

	[Fact]
	public void SpawnsColouredTriplesOutsideTheFieldThatSpinAndDriftIn() {
		Example.Run("wait", "1");
		var rotator = Object.FindObjectOfType<BallRotator>().transform;
		Assert.All(rotator.GetComponentsInChildren<Ball>(), b => Assert.True(b.transform.position.magnitude > 4
			&& Game.ballPrefab.ballColors.Contains(b.GetComponent<SpriteRenderer>().color)));
		float distance = rotator.position.magnitude;
		Example.Run("wait", "120");
		// 120 frames are 2 seconds, so moving 2 units in means a ballPull of 1 per second, and
		// ballRotatorSpeed 45 gives 90 degrees.
		Assert.Equal(distance - 2, rotator.position.magnitude, 2);
		Assert.Equal(90, rotator.eulerAngles.z, 2);
		Example.Run("wait", "1");
		Assert.Equal(6, Object.FindObjectsOfType<Ball>().Length);
	}

	[Fact]
	public void ArrowKeysRotateTheBase() {
		Example.Run("hold", "LeftArrow", "30");
		Assert.Equal(90, Angle, 2);
		Example.Run("hold", "RightArrow", "60");
		// 60 frames to the right take 180 degrees off 90, giving -90, which eulerAngles reports as
		// 270.
		Assert.Equal(270, Angle, 2);
	}

	[Fact]
	public void DraggingRotatesTheBaseButNotWhileTimeIsStopped() {
		Example.Run("pan", "600", "300", "400", "500");
		Time.timeScale = 0;
		Example.Run("pan", "600", "300.5", "400", "500");
		Assert.Equal(180, Angle, 2);
	}

	[Fact]
	public void BallsTouchingTheBaseOrAnAttachedBallAttach() {
		var inner = Spawn(0, 2);
		var outer = Spawn(1, 3);
		Example.Run("wait", "120");
		Assert.True(inner.transform.parent == Base.transform && outer.transform.parent == Base.transform && !Game.gameOver.activeSelf);
		Assert.Equal(inner.rigidbody2D, Base.GetComponent<DistanceJoint2D>().connectedBody);
		Assert.Contains("♪ sound connection", speaker.ToString());
	}

	[Fact]
	public void FiveLinkedSameColouredBallsVanishScoreAndCutLooseTheRest() {
		// Builds a chain of base, red, red, red, red, all at x 0; one green hangs off the last red
		// and another off the base.
		var reds = new[] { Spawn(0, 0, Base) }.ToList();
		while (reds.Count < 4) {
			reds.Add(Spawn(0, 0, reds.Last()));
		}
		var cut = Spawn(1, 2, reds.Last());
		var kept = Spawn(1, 0, Base);
		float pull = Game.ballPull, perSecond = Game.ballsPerSecond;
		Assert.Equal("0", Game.scoreText.text);
		reds.Add(Spawn(0, 0, reds.Last()));
		Assert.Equal("1", Game.scoreText.text);
		Assert.True(Game.ballPull > pull && Game.ballsPerSecond > perSecond);
		Assert.True(kept.transform.parent == Base.transform && cut.transform.parent == null);
		Example.Run("wait", "1");
		// cut started at x 2 and, now free, moves inward during the frame.
		Assert.True(reds.All(b => b == null) && cut.transform.position.x < 2);
		Assert.Contains("♪ sound vanished", speaker.ToString());
	}

	[Fact]
	public void ABallAttachedAtTheRimEndsTheGame() {
		Spawn(0, 3.9f, Base);
		Example.Run("wait", "1");
		Assert.True(Game.gameOver.activeSelf && Time.timeScale == 0);
		Assert.Contains("♪ stop ingame\n♪ sound gameOver", speaker.ToString());
	}

	[Fact]
	public void ATapOrEscapeRestartsTheLevel() {
		var game = Game;
		// game keeps the old manager; after the restart it reads as null because that one is
		// destroyed, while Game finds the new one.
		Game.GameOver();
		Example.Run("tap", "restart");
		Assert.True(game == null && !Game.gameOver.activeSelf && Time.timeScale == 1);
		game = Game;
		Example.Run("press", "Escape");
		Assert.True(game == null && Game != null);
	}

	[Fact]
	public void HoldingSpaceDoublesTheSpeedOfTime() {
		// hold releases the key without running a frame, so the wait frame is the first one with
		// Space up.
		Example.Run("hold", "Space", "30");
		Assert.Equal(2, Time.timeScale);
		Example.Run("wait", "1");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void TappedOffMusicAndEffectsStayOffAfterARestart() {
		Example.Run("tap", "music");
		Example.Run("tap", "sfx");
		// Settings live in PlayerPrefs, which a level load keeps, so the reloaded level starts
		// muted.
		Example.Run("press", "Escape");
		SfxManager.Instance.PlayGameOver();
		Assert.Contains("♪ play ingame (loop) (muted)\n", speaker.ToString());
		Assert.DoesNotContain("gameOver", speaker.ToString());
	}

	[Fact]
	public void EffectsPlayForTheirCallers() {
		var sfx = SfxManager.Instance;
		sfx.PlayButtonClicked();
		sfx.PlayButtonHovered();
		sfx.PlayConnection();
		sfx.PlayVanished(4);
		sfx.PlayGameOver();
		Assert.EndsWith("buttonClicked\n♪ sound buttonHovered\n♪ sound connection\n♪ sound vanished\n♪ sound gameOver\n", speaker.ToString());
	}
}
