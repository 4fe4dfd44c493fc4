/*
 * A lazily created single registry of leaderboards. Scores are kept on the board and also
 * submitted to LeaderboardService under the board's ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardManager
{
	private static LeaderboardManager instance;

	private List<Leaderboard> leaderboards = new List<Leaderboard>();

	public static LeaderboardManager Instance
	{
		get
		{
			if (instance == null)
				instance = new LeaderboardManager();
			return instance;
		}
	}

	// A board added again under the same ID replaces the old one
	public void AddLeaderboard(Leaderboard lb)
	{
		leaderboards.RemoveAll(l => l.ID == lb.ID);
		leaderboards.Add(lb);
	}

	public Leaderboard FindLeaderboard(string name)
	{
		// Only IDs are kept unique, so boards can share a name. The first one added wins, or null
		// if none matches.
		return leaderboards.Find(l => l.Name == name);
	}

	public void RecordScores(Leaderboard lb, int score)
	{
		lb.RecordScore(score);
		LeaderboardService.SubmitScore(lb.ID, score);
	}
}
