// Stand-ins for the services that can't run here: the Play Games sign-in and leaderboard behind Unity's Social API,
// Unity Ads (UnityEngine.Advertisements) and the NativeShare plug-in. Written from the calls in src/.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	// a local player that signs in when asked
	public class LocalUser
	{
		public bool authenticated;

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static LocalUser localUser = new LocalUser();
		public static Dictionary<string, long> boards = new Dictionary<string, long>();

		// keeps the best score per board
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			boards.TryGetValue(board, out long best);
			boards[board] = Math.Max(best, score);
			callback(true);
		}

		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("Leaderboard" + (boards.Count == 0 ? ": no scores yet" : ""));
			foreach (var b in boards)
				Console.WriteLine("  " + b.Key + ": " + b.Value);
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	// ready once initialised; a video ends Finished unless a test sets another result
	public static class Advertisement
	{
		internal static bool ready;
		public static ShowResult result = ShowResult.Finished;
		public static void Initialize(string gameId, bool testMode) => ready = true;
		public static bool IsReady() => ready;
		public static void Show(string placementId, ShowOptions showOptions) => showOptions.resultCallback(result);
	}
}

// prints what would be shared
public class NativeShare : UnityEngine.MonoBehaviour
{
	public void Share(string body, string filePath, string url, string subject)
	{
		Console.WriteLine("Share: " + body + "\n  link: " + url + "\n  file: " + filePath + " (" + new FileInfo(filePath).Length + " bytes)");
	}
}
