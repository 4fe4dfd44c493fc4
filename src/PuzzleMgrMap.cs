/*
 * Prepares the map view of the puzzle by giving each piece its texture, detail and _Multiplier
 * from GameDB progress. Whether a BallRenderer exists in the scene changes the result. With one,
 * pieces not yet completed are hidden and no highlight is applied. Without one, pieces to be built
 * this level show the next image and get a detail one tier above their stored difficulty.
 */
using UnityEngine;
public class PuzzleMgrMap : MonoBehaviour
{
    public GameObject[] pieces;

    public Texture workingImage;
    public Texture nextImage;
    public Texture finalImage;
    public Texture defaultDetailImage;
    public Texture workingDetailImage;
    public Texture highlightImage;
    public Texture silverDetailImage;
    public Texture goldDetailImage;
    public Color highlightColor = Color.yellow;
    public void SetupPuzzleImage()
    {
        // Refreshes the star display first, if one is in the scene.
        PuzzleStarCounter starCounter = FindObjectOfType(typeof(PuzzleStarCounter)) as PuzzleStarCounter;
        if (starCounter != null)
        {
            starCounter.UpdateStars();
        }
        BallRenderer ballrender = FindObjectOfType(typeof(BallRenderer)) as BallRenderer;
        for (int i = 0; i < pieces.Length; ++i)
        {
            pieces[i].gameObject.GetComponent<Renderer>().material.mainTexture = workingImage;
            pieces[i].gameObject.GetComponent<Renderer>().material.color = Color.white;
            // The default detail is set before the difficulty check, so difficulties below 2 keep
            // it unless the highlight pass below replaces it.
            pieces[i].gameObject.GetComponent<Renderer>().material.SetTexture("_Detail", defaultDetailImage);
            int difficulty = GameDB.Instance.GetPuzzlePieceDifficultyLevel(i);
            if (difficulty == 2)
            {
                pieces[i].gameObject.GetComponent<Renderer>().material.SetTexture("_Detail", silverDetailImage);
            }
            else if (difficulty > 2)
            {
                pieces[i].gameObject.GetComponent<Renderer>().material.SetTexture("_Detail", goldDetailImage);
            }
            if (!GameDB.Instance.IsPuzzlePieceDoneCompleted(i))
            {
                // Incomplete pieces stay visible only when they will be built this level and no
                // BallRenderer exists; every other incomplete piece is deactivated.
                if (GameDB.Instance.WillPuzzlePieceBeDoneThisLevel(i) && ballrender == null)
                {
                    pieces[i].gameObject.GetComponent<Renderer>().material.mainTexture = nextImage;
                }
                else
                {
                    pieces[i].gameObject.SetActive(false);
                }
            }
            pieces[i].gameObject.GetComponent<Renderer>().material.SetFloat("_Multiplier", 0f);
            // With a BallRenderer present the highlight pass is skipped, so every piece ends with
            // a multiplier of 0.
            if(ballrender != null)
            {
                continue;
            }
            if (GameDB.Instance.WillPuzzlePieceBeDoneThisLevel(i) && ballrender == null)
            {
                // Detail moves up one tier: difficulty 0 gets the working detail, 1 gets silver, 2
                // gets gold, and above 2 keeps the gold set earlier; for example, a difficulty-1
                // piece goes from default to silver.
                if (difficulty < 1)
                {
                    pieces[i].gameObject.GetComponent<Renderer>().material.SetTexture("_Detail", workingDetailImage);
                }
                else if (difficulty == 1)
                {
                    pieces[i].gameObject.GetComponent<Renderer>().material.SetTexture("_Detail", silverDetailImage);
                }
                else if (difficulty == 2)
                {
                    pieces[i].gameObject.GetComponent<Renderer>().material.SetTexture("_Detail", goldDetailImage);
                }
                pieces[i].gameObject.GetComponent<Renderer>().material.SetFloat("_Multiplier", 0.25f);
            }
        }
    }
}
