/*
 * Keeps one scene-wide instance that textures and tints a set of puzzle pieces from GameDB
 * progress, and drives the build animation for each finished piece. Start records every piece's
 * world position and sets its main texture, detail texture and _Multiplier shader value. Update
 * records the positions again whenever Utils.IsLandscape flips. FinishPiece queues BeginFillPuzzle
 * two seconds later on LevelState's timer; that method finds the matching PuzzleFlyIn, spawns the
 * effect and queues BeginPuzzleAnimation one second after that. Awake must run before anything
 * reads Instance.
 */
using UnityEngine;

public class PuzzleMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last PuzzleMgr to wake replaces any earlier one.
    /// </summary>
    private static PuzzleMgr s_mgr;
    public int currentIndex = 0;
    /// <summary>
    /// Orientation seen at the last position capture; Update compares against it so the refresh
    /// runs only when the orientation changes.
    /// </summary>
    private bool lastLandscape = false;
    public static PuzzleMgr Instance { get { return s_mgr; } }
    public GameObject[] pieces;
    public Vector3[] locations;

    public GameObject buildPiecePrefab;
    public Texture workingImage;
    public Texture silverDetailImage;
    public Texture goldDetailImage;
    public Texture finalImage;
        
    public bool returnToMap = false;
    /// <summary>
    /// Set in Start to the level difficulty plus one; BeginPuzzleAnimation picks the detail texture
    /// from it.
    /// </summary>
    private int thisDifficultyLevel = 0;

    // Use this for initialization
    private void Awake()
    {
	Utils.Log("PuzzleMgr.Awake()");
    s_mgr = this;
    }

    private void Start()
    {
		Utils.Log("PuzzleMgr.Start()");
        // Sized to the piece array so locations[i] always pairs with pieces[i].
        locations = new Vector3[pieces.Length];
        for (int i = 0; i < pieces.Length; ++i)
        {
            locations[i] = pieces[i].transform.position;
            pieces[i].gameObject.GetComponent<Renderer>().material.mainTexture = workingImage;
            pieces[i].gameObject.GetComponent<Renderer>().material.color = Color.white;
            // Difficulty 2 gets the silver detail and anything above 2 gets gold; lower values
            // keep the material's own detail texture here.
            int difficulty = GameDB.Instance.GetPuzzlePieceDifficultyLevel(i);
            if (difficulty == 2)
            {
                pieces[i].gameObject.GetComponent<Renderer>().material.SetTexture("_Detail", silverDetailImage);
            }
            else if (difficulty > 2)
            {
                pieces[i].gameObject.GetComponent<Renderer>().material.SetTexture("_Detail", goldDetailImage);
            }
            // Pieces to be built this level get a 0.25 multiplier, and those below difficulty 2
            // also get the highlight detail; all other pieces get 0.
            if (GameDB.Instance.WillPuzzlePieceBeDoneThisLevel(i))
            {
                if (difficulty < 2)
                {
                    pieces[i].gameObject.GetComponent<Renderer>().material.SetTexture("_Detail", highlightImage);
                }
                pieces[i].gameObject.GetComponent<Renderer>().material.SetFloat("_Multiplier", 0.25f);
            }
            else
            {
                pieces[i].gameObject.GetComponent<Renderer>().material.SetFloat("_Multiplier", 0f);
            }
            // Replaces the working image set above, so only completed pieces keep it.
            if (!GameDB.Instance.IsPuzzlePieceDoneCompleted(i))
            {
                pieces[i].gameObject.GetComponent<Renderer>().material.mainTexture = nextImage;
            }
        }
        // For example, a CurrentLevelDifficulty of 1 gives 2, which selects the silver detail for
        // the next built piece.
        thisDifficultyLevel = GameDB.Instance.CurrentLevelDifficulty + 1;
        lastLandscape = Utils.IsLandscape;
		Utils.Log("PuzzleMgr.Start() - Exit");
    }

    private void Update()
    {
        if(Utils.IsLandscape == lastLandscape)
        {
            return;
        }
        lastLandscape = Utils.IsLandscape;
        // Positions are read again so locations match the piece transforms after the orientation
        // change.
        for(int i=0;i<pieces.Length;i++)
        {
            locations[i] = pieces[i].transform.position;
        }
    }

    public Vector3 CurrentPieceLocation 
    { 
        get
        { 
            return EffectRenderer.Instance.BuildEffectLocation;
        }
    }
    public Vector3 CurrentPuzzleFrameLocation
    {
        get
        {
            return gameObject.transform.position;
        }
    }

    public bool IsPuzzleDone
    {
        // True once FinishPiece has advanced currentIndex past the last piece, e.g. 5 pieces and
        // currentIndex 5.
        get { return currentIndex >= pieces.Length; }
    }

	public int NumberOfPieces {
		get { return pieces.Length; }
	}

    public int CurrentPuzzlePiece
    {
       get { return currentIndex; }
       // Clamped to a valid slot: with 5 locations, setting 7 stores 4 and setting -1 stores 0.
       set { currentIndex = Mathf.Clamp(value, 0, locations.Length - 1); }
    }
    private void BeginPuzzleAnimation(object obj)
    {
        // The timer hands the piece back as an object, so it is cast to the PuzzleFlyIn queued by
        // BeginFillPuzzle.
        PuzzleFlyIn piece = (PuzzleFlyIn)obj;
        if (thisDifficultyLevel == 2)
        {
            piece.gameObject.GetComponent<Renderer>().material.SetTexture("_Detail", silverDetailImage);
        }
        else if (thisDifficultyLevel > 2)
        {
            piece.gameObject.GetComponent<Renderer>().material.SetTexture("_Detail", goldDetailImage);
        }
        else
        {
            piece.gameObject.GetComponent<Renderer>().material.SetTexture("_Detail", transparentImage);
        }
        // The detail comes from the level difficulty rather than the piece's stored difficulty,
        // and the multiplier is cleared before the animation starts.
        piece.gameObject.GetComponent<Renderer>().material.mainTexture = workingImage;
        piece.gameObject.GetComponent<Renderer>().material.SetFloat("_Multiplier", 0f);
        piece.BeginPuzzleAnimation();
    }
    private void BeginFillPuzzle(object index)
    {
        int i = (int)index;
        // GameDB's piece number is one higher than PuzzleFlyIn.index; a stored 3 matches the piece
        // whose index is 2.
        i = GameDB.Instance.GetPuzzlePiece(i) - 1;
        foreach (GameObject p in pieces)
        {
            PuzzleFlyIn pfi = p.GetComponent<PuzzleFlyIn>();
            // Pieces without a PuzzleFlyIn are skipped; if no piece matches, nothing is spawned or
            // played.
            if(pfi == null)
            {
                continue;
            }
            if (pfi.index == i)
            {
                EffectRenderer.Instance.CreatePuzzlePieceEffect();
                LevelState.Instance.AddTimedEvent(1.0f, new EventCallback(BeginPuzzleAnimation), pfi);
                // The closing sound plays when no puzzle balls remain, and the regular build sound
                // plays otherwise.
                if (BallRenderer.Instance.GetNumBallsOfType(BallRenderer.BallType.Puzzle) > 0)
                {
                    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.BuildPuzzle, 1.0f, AudioManager.AudioPriority.High);
                }
                else
                {
                    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.BuildPuzzleDone, 1.0f, AudioManager.AudioPriority.High);
                }
                break;
            }

        }
    }
    public void FinishPiece()
    {
        // currentIndex is boxed before the increment, so the callback receives the index of the
        // piece just finished.
        LevelState.Instance.AddTimedEvent(2.0f, new EventCallback(BeginFillPuzzle), currentIndex);
        returnToMap = true;
        currentIndex++;
    }
    public bool IsReturnToMap
    {
        get { return returnToMap; }
        set { returnToMap = value; }
    }

    public void DisableAllPieces()
    {
        for(int i=0;i<pieces.Length;i++)
        {
            pieces[i].gameObject.SetActive(false);
        }
    }

    public Texture nextImage;
    public Texture highlightImage;
    public Texture transparentImage;
}
