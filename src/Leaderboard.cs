/*
 * Holds a board's ID, name and the highest score recorded for it.
 */
using UnityEngine;

public class Leaderboard
{
	private string id;
	private string name;
	private int bestScore;

	public Leaderboard(string id, string name)
	{
		this.id = id;
		this.name = name;
	}

	public string ID
	{
		get { return id; }
	}

	public string Name
	{
		get { return name; }
	}

	public int BestScore
	{
		get { return bestScore; }
	}

	public void RecordScore(int score)
	{
		// bestScore starts at 0, so a zero or negative score never changes it.
		if (score > bestScore)
			bestScore = score;
	}
}
