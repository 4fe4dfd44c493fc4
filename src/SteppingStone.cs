/*
 * A map stone button. MapSelector fills its fields from the database; SetupScore shows the score
 * and initializes the button state; DoUpdateButtonState picks the material and stars; and a press
 * selects this stone's level.
 */
using UnityEngine;

public class SteppingStone : PushButton 
{
	public string puzzleName;
	public int index;
	public int levelID;
	public int visitCount = 0;
	public bool isMilestone = false;
	public bool isVisited = false;
	public bool isMissing = false;
	public bool isNext = false;
	
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	
	public Material normalStone;
	public Material visitedStone;
	public Material visitedMissing;
	public Material milestone;
	public Material nextStone;
	
	public CCText scoreText;
	
	/// <summary>
	/// Splits the absolute index into puzzle and level at six levels per puzzle; for example, index
	/// 14 gives puzzle 2, level 2. Any exception leaves the text empty.
	/// </summary>
	public void SetupScore()
	{
		if (scoreText != null) {
			int puzzleIndex = index / 6;
			int levelIndex = (index % 6);
			scoreText.Text = string.Empty;
			try {
				if (GameDB.Instance.GetLevelCompleted(puzzleIndex,levelIndex)) {
					scoreText.Text = (Utils.FormatValue(GameDB.Instance.GetLevelScore(puzzleIndex,levelIndex), ","));
				
				}
			} catch {
			}
		}
		
		transform.localScale = new Vector3(70.0f, 40.0f, 1.0f);
		InitializeButtonState();
	}
	
	/// <summary>
	/// Later checks override earlier ones: milestone beats next, and next beats visited-missing and
	/// visited. Stars above visitCount are destroyed, and only visited or next stones are active.
	/// </summary>
	public override void DoUpdateButtonState()
	{
		Vector3 pos = gameObject.transform.localPosition;
		pos.z = -11.0f;
		gameObject.transform.localPosition = pos;
		IsActive = false;
		
		NormalMaterial = normalStone;
		
		if (visitCount < 3) Utils.DestroyObject(ref star3);
		if (visitCount < 2) Utils.DestroyObject(ref star2);
		if (visitCount < 1) Utils.DestroyObject(ref star1);
		
		if (isVisited) { 
			NormalMaterial = visitedStone;
			if (isMissing) { NormalMaterial = visitedMissing; } 
		}
		
		if (isNext) { NormalMaterial = nextStone; }
		
		if (isMilestone) { NormalMaterial = milestone; } 
		
		IsActive = (isVisited || isNext);
		
		// Now call the base class
		base.DoUpdateButtonState();
	}
	
	/// <summary>
	/// Selects this level in the database and sets MapSelector's index, which may start the avatar
	/// walk.
	/// </summary>
	public override void DoButtonAction()
	{
		GameDB.Instance.SetPuzzle(puzzleName);
		GameDB.Instance.SetLevelDB(levelID);
		MapSelector.Instance.CurrentLevelIndex = index;
		GameDB.Instance.CurrentLevelIndexAbsolute = index;
		
		GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ButtonPress, 1.0f, AudioManager.AudioPriority.Normal);
		
		base.DoButtonAction();
	}
}
