/*
 * Rebuilds its score and coin texts only when the level's total score or the coin count differs
 * from the last values seen.
 */
using UnityEngine;

public class ScoreBar : MonoBehaviour {
	
	public LocalizeText coinValue;
	public LocalizeText coin2Value;
	public LocalizeText scoreValue;
	public LocalizeText score2Value;

	/// <summary>
	/// Starting at int.MinValue keeps these from matching a real value before the first update.
	/// </summary>
	public int lastScore = int.MinValue;
	public int lastCoins = int.MinValue;

	private void UpdateText()
	{
		lastScore = LevelState.Instance.TotalScore;
		lastCoins = GameState.Coins;
		if (coinValue != null)
		{
			coinValue.RebuildText();
		}
		if (coin2Value != null)
		{
			coin2Value.RebuildText();
		}
		if (scoreValue != null)
		{
			scoreValue.RebuildText();
		}
		if (score2Value != null)
		{
			score2Value.RebuildText();
		}
	}
	
	void Start()
	{
		UpdateText();
	}

	void Update()
	{
		if (lastScore != LevelState.Instance.TotalScore || lastCoins != GameState.Coins)
		{
			UpdateText();
		}
	}
}
