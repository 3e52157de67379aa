/*
 * Drives Example's leaderboard commands against a ScoreoidServer on a free local port and compares
 * the console output. The server starts once for the class and keeps its data for the whole run,
 * so the tests stay apart by using different sectors.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class LeaderboardTests {
	static readonly int port = FreePort();

	static LeaderboardTests() => ScoreoidServer.Start(port);

	/// <summary>
	/// Binding to port 0 lets the system pick an unused port, which is then released for the caller
	/// to use.
	/// </summary>
	static int FreePort() {
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	/// <summary>
	/// These verbs run no frames, so only the callbacks' lines reach the output.
	/// </summary>
	static string Run(int serverPort, params string[] commands) {
		var output = new StringWriter();
		Console.SetOut(output);
		Example.Start($"http://localhost:{serverPort}/");
		Array.ForEach(commands, command => Example.Run(command.Split(' ')));
		return output.ToString();
	}

	[Fact]
	public void CreatesAPlayerButNotTheSameNameTwice() {
		Assert.Equal("created: ann\nrefused: ann\n", Run(port, "player ann", "player ann"));
	}

	[Fact]
	public void SubmitsScoresForASectorAndALevelKeptApart() {
		Assert.Matches($"^submitted: sector 1 ann 10\nsubmitted: level 1 bob 20\nread: sector 1\n1. ann 10 {DateTime.Now:yyyy-MM-dd}T.+\nread: level 1\n1. bob 20 .+\n$",
			Run(port, "submit sector 1 ann 10", "submit level 1 bob 20", "scores sector 1", "scores level 1"));
	}

	[Fact]
	public void ReadsTheBestScoresWithTiesSharingAPlace() {
		Assert.Matches("read: sector 2\n1. bob 100 .+\n2. ann 90 .+\n2. cid 90 .+\n4. dan 80 .+\n$",
			Run(port, "submit sector 2 ann 90", "submit sector 2 bob 100", "submit sector 2 dan 80", "submit sector 2 cid 90", "scores sector 2"));
	}

	[Fact]
	public void PlacesANewScoreAtTheTopATieTheEndOrAlone() {
		// With 100, 90 and 90 stored, 101 ranks 1, 90 ties at 2, 89 comes after three scores at 4,
		// and the empty sector 4 gives 1.
		Assert.EndsWith("101\nplacing 1\nread: sector 3 90\nplacing 2\nread: sector 3 89\nplacing 4\nread: sector 4 1\nplacing 1\n",
			Run(port, "submit sector 3 ann 100", "submit sector 3 bob 90", "submit sector 3 cid 90",
				"placing sector 3 101", "placing sector 3 90", "placing sector 3 89", "placing sector 4 1"));
	}

	[Fact]
	public void WithNoServerEveryStatusIsFalseAndNoScoresCome() {
		// Nothing listens on a fresh free port, so every request fails and each callback reports
		// false.
		Assert.Equal("refused: cid\nrefused: sector 0 cid 1\nrefused: level 0 cid 1\nrefused: sector 0\nrefused: level 0\n",
			Run(FreePort(), "player cid", "submit sector 0 cid 1", "submit level 0 cid 1", "scores sector 0", "scores level 0"));
	}
}
