// Stand-in for the platform's Game Center leaderboards: a score reported to a leaderboard is printed and kept when it
// beats the one held there.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameCenter
{
	public static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

	public static void ReportScore(string leaderboardID, long score)
	{
		long best;
		bestScores.TryGetValue(leaderboardID, out best);
		bestScores[leaderboardID] = Math.Max(best, score);
		Debug.Log("[GameCenter] " + leaderboardID + ": score " + score + ", best " + bestScores[leaderboardID]);
	}
}
