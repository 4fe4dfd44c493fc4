/*
 * Fills the leaderboard page with the level title, six step-stone labels, six score labels and
 * their sum. Start hides the invite-friend object when the social network lacks that capability,
 * then fills the page. Update refills it whenever the selected map level changes. Each step-stone
 * label gets its own parser, which passes its level number to ParseString.
 */
using UnityEngine;

public class SocialPage : MonoBehaviour
{
	public LocalizeText leaderboardTitle;
	public LocalizeText[] stepStones;
	public CCText[] levelScore;
	public CCText totalScore;
	
	public GameObject tellFriend;
	public GameObject leaderboard;
	
	/// <summary>
	/// Starts at int.MaxValue so the first Update differs from any real index and refills the page.
	/// </summary>
	private int currentIndex = int.MaxValue;
	
	/// <summary>
	/// Replaces %count% with the level number. Replaces %score% with the saved score grouped by
	/// commas, or with dashes if the level is not completed. Any other key returns null.
	/// </summary>
	private string ParseString(ref string key, int level)
	{
		if (key == "%count%") {
			return (level.ToString());
		} else if (key == "%score%") {
			if (GameDB.Instance.GetLevelCompleted(level)) {
				return (Utils.FormatValue(GameDB.Instance.GetLevelScore(level),","));
			} else {
				return ("----");
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// There is one wrapper per stone because the parser delegate takes only the key, so the level
	/// has to be fixed inside each method.
	/// </summary>
	private string ParseStone1(ref string key) { return (ParseString(ref key, 1)); }
	private string ParseStone2(ref string key) { return (ParseString(ref key, 2)); }
	private string ParseStone3(ref string key) { return (ParseString(ref key, 3)); }
	private string ParseStone4(ref string key) { return (ParseString(ref key, 4)); }
	private string ParseStone5(ref string key) { return (ParseString(ref key, 5)); }
	private string ParseStone6(ref string key) { return (ParseString(ref key, 6)); }
	
	private void ResolveLeaderboardTitle()
	{
		if (leaderboardTitle != null) {
			leaderboardTitle.SetTextID(MapSelector.Instance.GetLevelName, null);
		}
		
		stepStones[0].CustomParser = new StringFormatter.ParseString(ParseStone1);
		stepStones[1].CustomParser = new StringFormatter.ParseString(ParseStone2);
		stepStones[2].CustomParser = new StringFormatter.ParseString(ParseStone3);
		stepStones[3].CustomParser = new StringFormatter.ParseString(ParseStone4);
		stepStones[4].CustomParser = new StringFormatter.ParseString(ParseStone5);
		stepStones[5].CustomParser = new StringFormatter.ParseString(ParseStone6);
		
		string str = "%score%";
		levelScore[0].Text = ParseString(ref str, 0);
		levelScore[1].Text = ParseString(ref str, 1);
		levelScore[2].Text = ParseString(ref str, 2);
		levelScore[3].Text = ParseString(ref str, 3);
		levelScore[4].Text = ParseString(ref str, 4);
		levelScore[5].Text = ParseString(ref str, 5);
		
		int total = 0;
		// Levels that are not completed add zero; completed scores of 1200 and 800 with the rest
		// unfinished total 2000.
		for (int i = 0; i < 6; ++i) {
			int score = 0;
			if (GameDB.Instance.GetLevelCompleted(i)) {
				score = GameDB.Instance.GetLevelScore(i);
			}
			total += score;
		}
		
		totalScore.Text = Localize.FormatInt(total);
	}
	
	void Start ()
	{
		Utils.Log("SocialPages.Start()");
		// Check to see if we can support tell friend feature
		if (tellFriend && !SocialNetworking.Instance.CanSupportFeature(SocialNetworking.Capabilities.InviteFriend)) {
			Utils.SetObjectActive(tellFriend, false);
		}
		
		ResolveLeaderboardTitle();
	}
	
	void Update ()
	{
		if (currentIndex != MapSelector.Instance.CurrentLevelIndex) {
			ResolveLeaderboardTitle();
			currentIndex = MapSelector.Instance.CurrentLevelIndex;
		}
	}
}
