// Stand-in for the Scoreoid web service: what LeaderboardManager posts, answered in XML, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;

public static class ScoreoidServer {
	public static void Main(string[] args) {
		Start(args.Length > 0 ? int.Parse(args[0]) : 8765);
		Thread.Sleep(Timeout.Infinite);
	}

	public static void Start(int port) {
		var players = new HashSet<string>();
		var scores = new List<(string username, int score, string difficulty, DateTime created)>();
		var listener = new HttpListener();
		listener.Prefixes.Add($"http://localhost:{port}/");
		listener.Start();
		new Thread(() => {
			while (true) {
				var context = listener.GetContext();
				var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
				string reply = "<success>saved</success>";
				switch (context.Request.Url.Segments.Last()) {
					case "createPlayer":
						reply = players.Add(form["username"]) ? "<success>created</success>" : "<error>name taken</error>";
						break;
					case "createScore":
						scores.Add((form["username"], int.Parse(form["score"]), form["difficulty"], DateTime.Now));
						break;
					case "getBestScores":
						reply = "<scores>" + string.Concat(scores.Where(s => s.difficulty == form["difficulty"]).OrderByDescending(s => s.score).Select(s =>
							$"<player username=\"{SecurityElement.Escape(s.username)}\"><score score=\"{s.score}\" created=\"{s.created:yyyy-MM-dd HH':'mm':'ss}\" /></player>")) + "</scores>";
						break;
					default:
						reply = "<error>no such method</error>";
						break;
				}
				context.Response.Close(Encoding.UTF8.GetBytes(reply), false);
			}
		}) { IsBackground = true }.Start();
	}
}
