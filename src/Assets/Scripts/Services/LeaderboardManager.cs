/*
 * Wraps ScoreoidManager requests for a score board that keys entries by a "difficulty" number.
 * Sectors map to multiples of 1000, while levels pass their id unchanged. Each public call sends a
 * named request followed by name/value strings and reports back through optional callbacks. Score
 * fetches parse the XML reply into ScoreEntry lists in which tied scores share a rank. In the
 * editor, submissions are skipped and reported as successful unless submitScoresInEditor is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Assertions;
using System.Xml;
using System.Linq;

public class LeaderboardManager : SingletonMonoBehaviour<LeaderboardManager> {

	public delegate void StatusCallbackPlayer(bool success, string username);
	public delegate void StatusCallbackSector(bool success, int sectorIndex);
	public delegate void StatusCallbackLevel(bool success, int levelScoreId);

	public delegate void ScoreSectorCallback(int sectorIndex, List<ScoreEntry> scores);
	public delegate void ScoreLevelCallback(int levelScoreId, List<ScoreEntry> scores);

	/// <summary>
	/// Read-only after construction; Placing is a 1-based rank shared by equal scores.
	/// </summary>
	public class ScoreEntry {
		public ScoreEntry(int placing, string username, int score, DateTime date) {
			this.Placing = placing;
			this.Username = username;
			this.Score = score;
			this.Date = date;
		}
		public int Placing {get; private set;}
		public string Username {get; private set;}
		public int Score {get; private set;}
		public DateTime Date {get; private set;}
	}

	[SerializeField] private bool submitScoresInEditor;

	private ScoreoidManager scoreoidManager;

	void Awake() {
		scoreoidManager = ScoreoidManager.Instance;
	}
	
	public void CreatePlayerIfNotExists(string username, StatusCallbackPlayer statusCallback) {
		CreatePlayer(username, statusCallback);
	}

	private void CreatePlayer(string username, StatusCallbackPlayer statusCallback) {
		// The callback gets the success flag and the requested username; the result and error
		// strings are dropped.
		scoreoidManager.SendRequest("createPlayer", delegate(bool success, string result, string error) {
			if (statusCallback != null) {
				statusCallback(success, username);
			}
		}, "username", username);
	}

	public void SubmitScoreSector(int sectorIndex, string username, int score, StatusCallbackSector statusCallback = null) {
		// The editor short-circuit still fires the callback with success so that callers proceed
		// as normal.
		if (Application.isEditor && !submitScoresInEditor) {
			if (statusCallback != null) {
				statusCallback(true, sectorIndex);
			}
			return;
		}
		scoreoidManager.SendRequest("createScore", delegate(bool success, string result, string error) {
			if (statusCallback != null) {
				statusCallback(success, sectorIndex);
			}
		}, "response", "xml", "difficulty", SectorIndexToDifficultyIndex(sectorIndex).ToString(), "username", username, "score", score.ToString());
	}

	public void SubmitScoreLevel(int levelScoreId, string username, int score, StatusCallbackLevel statusCallback = null) {
		if (Application.isEditor && !submitScoresInEditor) {
			if (statusCallback != null) {
				statusCallback(true, levelScoreId);
			}
			return;
		}
		scoreoidManager.SendRequest("createScore", delegate(bool success, string result, string error) {
			if (statusCallback != null) {
				statusCallback(success, levelScoreId);
			}
		}, "response", "xml", "difficulty", levelScoreId.ToString(CultureInfo.InvariantCulture), "username", username, "score", score.ToString(CultureInfo.InvariantCulture));
	}

	public void GetScoresSector(int sectorIndex, ScoreSectorCallback scoreCallback, StatusCallbackSector statusCallback = null) {

		scoreoidManager.SendRequest("getBestScores", delegate(bool success, string result, string error) {
			if (statusCallback != null) {
				statusCallback(success, sectorIndex);
			}
			// statusCallback fires first; scoreCallback runs only on success and is called without
			// a null check, so callers must supply one.
			if (success) {
				XmlDocument scoresXml = new XmlDocument();
				// With no resolver, the parser fetches no external resources while loading the
				// reply.
				scoresXml.XmlResolver = null;
				scoresXml.LoadXml(result);
				List<ScoreEntry> scores = ReadScores(scoresXml);
				scoreCallback(sectorIndex, scores);
			}
		}, "response", "xml", "order_by", "score", "order", "desc", "difficulty", SectorIndexToDifficultyIndex(sectorIndex).ToString(CultureInfo.InvariantCulture));
	}

	public void GetScoresLevel(int levelScoreId, ScoreLevelCallback scoreCallback, StatusCallbackLevel statusCallback = null) {

		scoreoidManager.SendRequest("getBestScores", delegate(bool success, string result, string error) {
			if (statusCallback != null) {
				statusCallback(success, levelScoreId);
			}
			if (success) {
				XmlDocument scoresXml = new XmlDocument();
				scoresXml.XmlResolver = null;
				scoresXml.LoadXml(result);
				List<ScoreEntry> scores = ReadScores(scoresXml);
				scoreCallback(levelScoreId, scores);
			}
		}, "response", "xml", "order_by", "score", "order", "desc", "difficulty", levelScoreId.ToString(CultureInfo.InvariantCulture));
	}

	private List<ScoreEntry> ReadScores(XmlDocument scoresXml) {
		// Expects a scores root whose children each carry a username attribute and a first child
		// holding score and created attributes. Dates are parsed with the invariant culture, and a
		// value that cannot be parsed throws.
		XmlElement root = scoresXml["scores"];
		XmlNodeList nodes = root.ChildNodes;
		// Starting below any real score makes the first entry open place 1.
		int curBestScore = Int32.MinValue; //lowest value that can be held in an int
		int curBestScorePlace = 0;
		int curIndex = 0;
		List<ScoreEntry> scores = new List<ScoreEntry>();
		foreach (XmlNode node in nodes) {
			XmlNode nodeScore = node.FirstChild;
			string username = node.GetAttributeString("username", string.Empty);
			int score = nodeScore.GetAttributeInt("score", 0);
			string date = nodeScore.GetAttributeString("created", string.Empty);
			DateTime created = DateTime.Parse(date, DateTimeFormatInfo.InvariantInfo);
			curIndex++;
			// Ranks follow the reply's order. Scores 50, 40, 40, 30 get places 1, 2, 2, 4.
			if (score != curBestScore) {
				curBestScore = score;
				curBestScorePlace = curIndex;
			}
			scores.Add(new ScoreEntry(curBestScorePlace, username, score, created));
		}
		return scores;
	}

	private int SectorIndexToDifficultyIndex(int sectorIndex) {
		// Sector 0 maps to 1000 and sector 2 to 3000.
		return (sectorIndex + 1) * 1000;
	}

	/// <summary>
	/// Assumes the entries run from highest to lowest score. A score takes the place of the first
	/// entry it equals or beats. With 50(1), 40(2), 40(2), 30(4): 40 gives 2, 35 gives 4, and 20
	/// gives Count + 1 = 5.
	/// </summary>
	public int CalculateNewPlacing(int score, List<ScoreEntry> scoreEntries) {
		if (scoreEntries.Count == 0) {
			//the only entry even
			return 1;
		}

		foreach (ScoreEntry scoreEntry in scoreEntries) {
			if (score >= scoreEntry.Score) {
				return scoreEntry.Placing;
			}
		}
		//the player is placed the last one
		return scoreEntries.Count + 1;
	}
}
