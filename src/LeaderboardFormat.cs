/*
 * Writes a leaderboard value into a TextMesh according to the play mode, and any mode other than
 * Elimination or Race leaves the text as it is.
 */
using UnityEngine;

public class LeaderboardFormat : MonoBehaviour
{
	public string levelName;
	public GameState.PlayDifficulty difficulty;
	public TextMesh	val;

	void Start()
	{
		TextMesh tm = GetComponent(typeof(TextMesh)) as TextMesh;
		if( tm )
		{
			// Only applied when this object has a TextMesh component.
			tm.characterSize = 0.3f;
		}
	}
	
	public void UpdateValues(GameState.GamePlayMode mode, int gameTime )
	{
		switch( mode )
		{
			case GameState.GamePlayMode.Elimination:
			{
				float bestTime = 0.0f;
				float overallBestTime = 0;
				// With bestTime at zero, this shows the placeholder "-- : --".
				if( val && bestTime > 0.0f )
				{
					val.text = Utils.FormatTime((int)bestTime);
					
					if( overallBestTime != 0.0f )
					{
						val.text += "/" + Utils.FormatTime((int)overallBestTime) + "*";
					}
				}
				else if( val )
				{
					val.text = "-- : --";
				}
			}
			break;
			case GameState.GamePlayMode.Race:
			{
				int gamesWon = 0;
				
				if( val && gamesWon > 0 )
				{
					val.text =	gamesWon.ToString();
				}
				else if( val )
				{
					val.text = "-----";
				}
			}
			break;
		}
	}
}
