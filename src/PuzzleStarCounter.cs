/*
 * Shows one to three star objects for the current level's difficulty, and shows the outline only
 * when difficulty is above zero in Journey play mode. Start draws this once, and UpdateStars can
 * be called again to refresh it.
 */
using UnityEngine;

public class PuzzleStarCounter : MonoBehaviour
{
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public GameObject outlineObject;
    public void UpdateStars()
    {
        int sectionDifficulty = GameDB.Instance.CurrentLevelDifficulty;
        outlineObject.SetActive(sectionDifficulty > 0 && GameState.Instance.PlayMode == GameState.GamePlayMode.Journey);
        // Each star lights once difficulty reaches its number, so difficulty 2 shows star1 and
        // star2, and zero or less hides all three.
        star1.SetActive(sectionDifficulty >=1);
        star2.SetActive(sectionDifficulty >=2);
        star3.SetActive(sectionDifficulty >=3);
    }
    
    // Use this for initialization
    private void Start()
    {
        UpdateStars();
        
    }
    
    // Update is called once per frame
    private void Update()
    {
    
    }
}
