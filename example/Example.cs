// The start: the Unity player's part. Builds level 0 as its scene would, then runs commands at 60 frames a second.
using System;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Example {
	/// <summary>
	/// Set by Start before Engine.Load, because Level copies it into ScoreoidManager's url field.
	/// </summary>
	static string url;
	/// <summary>
	/// Frames run so far; Start never resets it, so it counts across level reloads.
	/// </summary>
	static int frame;

	public static void Main(string[] args) {
		Start(args.Length > 0 ? args[0] : "http://localhost:8765/");
		for (string line; (line = Console.ReadLine()) != null;) {
			Run(line.Split(' '));
		}
	}

	/// <summary>
	/// Registers Level before any Example member runs, so that Start's Engine.Load(0) finds it.
	/// </summary>
	static Example() => Engine.levels.Add(Level);

	public static void Start(string scoreoidUrl) {
		url = scoreoidUrl;
		Engine.Load(0);
	}

	/// <summary>
	/// Runs while Engine.building is true, so no Awake fires until Load wakes every behaviour after
	/// the whole scene is built.
	/// </summary>
	static void Level() {
		Make<Camera>("Main Camera");
		Make<PlayerBase>("PlayerBase", typeof(CircleCollider2D), typeof(Rigidbody2D)).speed = 180;
		Make<PanGesture>("Touch", typeof(TouchPlayerBase));

		var game = Make<GameManager>("GameManager");
		game.ballPrefab = Make<Ball>("Ball", typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(SpriteRenderer));
		// Init indexes this array, so colour indices run from 0 to 2.
		game.ballPrefab.ballColors = new[] { new Color { r = 1 }, new Color { g = 1 }, new Color { b = 1 } };
		game.ballPrefab.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		game.ballRotatorPrefab = Make<BallRotator>("BallRotator");
		game.playingFieldRadius = 4;
		game.playingField = Make<Transform>("PlayingField");
		game.playingField.localScale = new Vector3(8, 8, 1);
		game.ballsPerSecond = 0.5f;
		game.addBallsPerSecond = 0.1f;
		game.ballRotatorSpeed = 45;
		game.scoreText = Make<Text>("Score");
		game.scoreText.text = "0";
		game.gameOver = Make<Transform>("GameOver").gameObject;
		game.gameOver.SetActive(false);
		game.pressToRestart = Make<Transform>("PressToRestart").gameObject;
		game.tapRestart = Make<TapGesture>("Restart");
		game.tapMusic = Make<TapGesture>("Music");
		game.tapSfx = Make<TapGesture>("Sfx");

		Set(Make<MusicManager>("MusicManager", typeof(AudioSource)), "ingame", new AudioClip { name = "ingame" });
		var sfx = Make<SfxManager>("SfxManager", typeof(AudioSource));
		foreach (var name in new[] { "buttonHovered", "buttonClicked", "connection", "vanished", "gameOver" }) {
			var sound = new AudioClipWithVolume { clip = new AudioClip { name = name } };
			// These two fields must hold arrays, or SetValue throws; the array overload of
			// PlaySound picks one of their clips at random.
			Set(sfx, name, name == "connection" || name == "vanished" ? new[] { sound } : sound);
		}
		Make<LeaderboardManager>("LeaderboardManager");
		Set(Make<ScoreoidManager>("ScoreoidManager"), "url", url);
	}

	/// <summary>
	/// Returns an extra component that is already a T before adding one, so Make&lt;Transform&gt;
	/// gives the object's own Transform.
	/// </summary>
	static T Make<T>(string name, params Type[] more) where T : Component {
		var gameObject = new GameObject(name);
		Array.ForEach(more, type => gameObject.AddComponent(type));
		return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
	}

	/// <summary>
	/// Engine.All includes DeclaredOnly, so the field must be declared on the target's own class; a
	/// wrong name makes GetField return null and SetValue throw.
	/// </summary>
	static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, Engine.All).SetValue(target, value);

	public static void Run(params string[] w) {
		var game = GameManager.Instance;
		var leaderboard = LeaderboardManager.Instance;
		// Takes the third word as a count or number, else 1. For example, "hold Space 30" holds
		// for 30 frames and "submit sector 1 ann 10" uses sector 1; pan is left out because its
		// words may be decimals.
		int n = w.Length > 2 && w[0] != "pan" ? int.Parse(w[2]) : 1;
		switch (w[0]) {
			case "wait":
				Frames(int.Parse(w[1]));
				break;
			case "hold":
			case "press":
				var key = Enum.Parse<KeyCode>(w[1]);
				// The key is released after n frames with no frame in between, so GetKeyDown is
				// true only in the first held frame.
				Input.Hold(key, true);
				Frames(n);
				Input.Hold(key, false);
				break;
			case "tap":
				(w[1] == "restart" ? game.tapRestart : w[1] == "music" ? game.tapMusic : game.tapSfx).Tap();
				Frames(1);
				break;
			case "pan":
				var p = w.Skip(1).Select(float.Parse).ToArray();
				Object.FindObjectOfType<PanGesture>().Pan(new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
				Frames(1);
				break;
			case "player":
				// StartCoroutine runs the request to its end, so the callback has printed before
				// Run returns, and no status line follows.
				leaderboard.CreatePlayerIfNotExists(w[1], (ok, name) => Say(ok, "created", w));
				return;
			case "submit" when w[1] == "sector":
				leaderboard.SubmitScoreSector(n, w[3], int.Parse(w[4]), (ok, id) => Say(ok, "submitted", w));
				return;
			case "submit":
				leaderboard.SubmitScoreLevel(n, w[3], int.Parse(w[4]), (ok, id) => Say(ok, "submitted", w));
				return;
			case "scores":
			case "placing":
				// placing prints the rank that the score in the fourth word would get, such as 90
				// in "placing sector 3 90".
				LeaderboardManager.ScoreLevelCallback show = (id, scores) => Console.WriteLine(w[0] == "scores"
					? string.Join("\n", scores.Select(s => $"{s.Placing}. {s.Username} {s.Score} {s.Date:s}"))
					: "placing " + leaderboard.CalculateNewPlacing(int.Parse(w[3]), scores));
				if (w[1] == "sector") {
					leaderboard.GetScoresSector(n, (id, scores) => show(id, scores), (ok, id) => Say(ok, "read", w));
				} else {
					leaderboard.GetScoresLevel(n, show, (ok, id) => Say(ok, "read", w));
				}
				return;
		}
		// Read again, because a level load during the frames destroys the old GameManager.
		game = GameManager.Instance;
		var attached = Object.FindObjectOfType<PlayerBase>().transform;
		Console.WriteLine($"frame {frame} | score {game.scoreText.text} | balls {Object.FindObjectsOfType<Ball>().Length}, attached {attached.GetComponentsInChildren<Ball>().Length}"
			+ $" | base {attached.eulerAngles.z:0.#} | game over {game.gameOver.activeSelf} | time {Time.timeScale} | music {Settings.Instance.Music}, sfx {Settings.Instance.Sfx}");
	}

	static void Say(bool ok, string done, string[] w) => Console.WriteLine((ok ? done : "refused") + ": " + string.Join(' ', w.Skip(1)));

	static void Frames(int count) {
		for (int i = 0; i < count; i++, frame++) {
			Engine.Frame();
		}
	}
}
