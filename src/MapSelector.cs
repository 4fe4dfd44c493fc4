/*
 * Drives the level-select map. It fills each stepping stone from the game database's completion
 * data, places the walking avatar on the current stone and animates it stone by stone when the
 * selected level changes. It also scrolls, zooms and clamps the map view around the avatar. Start
 * counts the nodes in each map section, calls SetupStoneValues, then calls MovePieces with a
 * forced puzzle rebuild; only after that does it derive mapIndex and position the sections. Each
 * Update re-places the sections, recenters the view, advances the timed path highlight and calls
 * MovePieces. Stones change the selection through the static Instance set in Awake.
 */
using UnityEngine;
public class MapSelector : MonoBehaviour
{
	private static MapSelector s_selector = null;
	
	public SteppingStone[] stones;
	public int startingLevel = 0;
	public GameObject pathHighlight;
	public LocalizeText bannerText;
	public int currentHighlight = 0;
	public int currentIndex = 0;
	public int startIndex = 0;
	public float nextHighlightTime = 0f;
	/// <summary>
	/// Update alternates this timer between a 5-second Pause phase and an 8-second Create phase.
	/// Highlight effects are spawned only during Create. The 8.0 given here is replaced when Start
	/// restarts the timer in the Pause state.
	/// </summary>
	private Timers.Interval highlightTimer = new Timers.Interval(8.0f);
	
	public float highlightInterval = 0.25f;
	
	// Map Level Data
	public GameObject[] maps;
	/// <summary>
	/// For each map section, the absolute stone index that PressMapButton centers the view on when
	/// the avatar stands on a different section.
	/// </summary>
	public int[] mapStartViewIndex;
	/// <summary>
	/// Count of SteppingStone children under each entry of maps, rebuilt in Start. Absolute stone
	/// indices run across sections as the sum of these counts; for example, counts {20, 15} put
	/// index 25 in section 1 at offset 5.
	/// </summary>
	public int[] mapNumNodes;
	public int activeMap;
	public int currentMap;
	
	public GameObject mapCenterObject;
	public GameObject monkWalkObject;
	public Renderer monkRenderer;
	
	public float walkRate = 0.5f;
	/// <summary>
	/// Delays the scripted one-stone advance. When MoveCharacterPieces is set, Start steps back one
	/// stone and starts this timer, and Update increments CurrentLevelIndex once it finishes.
	/// </summary>
	private Timers.Interval walkTimer = new Timers.Interval(1.0f);
	
	public GameObject mapHintPrefab = null;
	
	public GameObject[] puzzlePrefabs;
	public GameObject currentPuzzle;
	
	public GameObject upsellImage;
	public GameObject demoImage;
	
	public GameObject puzzleCenter;
	public GameObject easyButton;
	public GameObject mediumButton;
	public GameObject hardButton;
	
	public GameObject nextMap;
	public GameObject previousMap;
	public Vector3 monkWalkOffset = Vector3.zero;
	
	public GameObject loadGamePrefab;
	public bool movingAvatars = false;
	
	public GameObject mapHintObject = null;
	public int mapIndex = 0;
	
	public float mapSpacing = 37.5f;
	public float mapMoveRate = 0.5f;
	
	public Texture2D playerHorseImage;
	public Texture2D icabodWalkImage;
	public Texture2D icabodHorseImage;
	
	public GameObject showMissionPrefab;
	/// <summary>
	/// Interpolates the avatar along the stones between the old and new index. The
	/// CurrentLevelIndex setter loads the path and MovePieces samples it each frame.
	/// </summary>
	public InterpObjectArray moveMonk = new InterpObjectArray();
	
	public bool showAds = false;
	/// <summary>
	/// Direction of the current walk; MovePieces uses it to add the path segment index to
	/// startIndex or subtract it.
	/// </summary>
	private bool movingforward = true;
	
	/// <summary>
	/// While true, CenterMap decays dragOffset toward zero so the view eases back onto the avatar.
	/// </summary>
	public bool resetDrag = false;
	
	public Vector3 dragOffset = Vector3.zero;
	
	public bool DoDrag { get; set; }
	
	public Vector3 DragOffset {
		get { return dragOffset; }
		set {
			dragOffset = value;
		}
	}
	
	public float zoom = 1.0f;
	
	public static MapSelector Instance
	{ get { return s_selector; } } //instance variable being set on Awake(), kind of single-tonish pattern
	public GameObject MapCenter
	{
		get { return mapCenterObject; }
	}
	
	public bool IsUpsellImage {
		get {
			if (upsellImage) {
				return upsellImage.active;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Reading clamps the index into the stone range. Setting clamps the value and, unless a drag
	/// is in progress, asks CenterMap to ease the view back. An unchanged index returns at that
	/// point.
	/// </summary>
	public int CurrentLevelIndex {
		get {
			return Mathf.Clamp(currentIndex, 0, stones.Length-1);
		}
		set {
			value = Mathf.Clamp(value, 0, stones.Length-1);
			
			if (!DoDrag) {
				resetDrag = true;
			}
			
			if (currentIndex == value) { 
				return;
			}
			
			// When the section changes and a node range holding the new index is found, the avatar
			// snaps to currentIndex clamped into that range, and the view centers there. The walk
			// below then starts from that stone.
			if (MapIndexFromAbsolute(value) != MapIndexFromAbsolute(currentIndex)) {
				int min = 0;
				int max = mapNumNodes[0];;
				for (int i = 0; i < (mapNumNodes.Length -1); ++i) {
					if (value >= min && value <= max) {
						currentIndex = Mathf.Clamp(currentIndex, min, max);
						
						monkWalkObject.transform.position = stones[currentIndex].transform.position;
						SetIconImage(currentIndex);
						
						CenterOn(currentIndex);
						break;
					}
					
					min += mapNumNodes[i];
					max += mapNumNodes[i+1];
				}
			}
			
			// Only moves of 1 to 14 steps are animated; longer jumps set the index directly and
			// MovePieces snaps the avatar. For example, 3 to 10 gives 7 steps and an 8-stone path
			// lasting 7 * walkRate seconds.
			int steps = Mathf.Abs(currentIndex - value);
			bool walk = steps < 15;
			
			if (steps == 0) {
				walk = false;
			}
			
			movingforward = currentIndex < value;
			startIndex = currentIndex;
			
			int halfMaxNodes = stones.Length / 2 - 1;
			
			if (walk) {
				// The path holds every stone from the start up to, but not including, the target,
				// then the target itself, so it has steps + 1 entries.
				GameObject[] walkNodeArray = new GameObject[steps + 1];
				
				int index = 0;
				for (int i = currentIndex; i != value; i += (currentIndex > value ? -1 : 1)) {
					walkNodeArray[index] = stones[i].gameObject;
					index++;
				}
				Vector3 endpoint = stones[value].transform.localPosition + monkWalkOffset;
				endpoint.z = -46.0f;			
				
				walkNodeArray[index] = stones[value].gameObject;
				moveMonk.Array = walkNodeArray;
				moveMonk.StartTimer(walkRate * steps);
				
				movingAvatars = true;
						
			}
			// currentIndex is updated before MovePieces so that a change without a walk snaps
			// straight to the new stone. Passing true rebuilds the puzzle image.
			currentIndex = value;
			MovePieces(walk,true);
		}
	}
	
	public string GetLevelName {
		get {
			// Clamps currentIndex in place before the lookup so the read stays inside stones.
			currentIndex = Mathf.Clamp(currentIndex, 0, stones.Length-1);
			return (stones[currentIndex].puzzleName);
		}
	}
	
	/// <summary>
	/// CenterMap adds dragOffset to the avatar-centered position, so the avatar-to-stone difference
	/// centers the view on the given stone. Clearing resetDrag keeps the view there.
	/// </summary>
	public void CenterOn(int index) {
		dragOffset = monkWalkObject.transform.position - stones[index].transform.position;
		resetDrag = false;
	}

	/// <summary>
	/// Shifts this map root so the avatar lines up with mapCenterObject, adds dragOffset, then
	/// clamps x to -81..24 and y to -15..22, with z fixed at 40.
	/// </summary>
	public void CenterMap() {		
		
		Vector3 monkPos = monkWalkObject.transform.position;
		Vector3 centerPos = mapCenterObject.transform.position;
		
		if (resetDrag) {
			// While resetting, each frame shrinks the offset by 0.5%. Below a length of 0.01 the
			// offset is zeroed and the reset ends.
			dragOffset = dragOffset * 0.995f;
			if (dragOffset.magnitude < 0.01f) {
				dragOffset = Vector3.zero;
				resetDrag = false;
			}
		}
		
		Vector3 delta = (monkPos - centerPos); 
		Vector3 pos = transform.position - delta;
		pos.z = 40.0f;
		pos += dragOffset;
		
		pos.x = Mathf.Clamp(pos.x, -81.0f, 24.0f);
		pos.y = Mathf.Clamp(pos.y, -15.0f, 22.0f);
		
		// A frame in which the view moves less than 0.01, for example when held at a clamp limit,
		// also ends the reset.
		if ((transform.position - pos).magnitude < 0.01f){
			resetDrag = false;
		}
		
		transform.position = pos;
	}
	
	public void SetupCurrentDatabaseInfo()
	{
		// Clamps the index before pointing the database at the current stone's puzzle and level.
		currentIndex = Mathf.Clamp(currentIndex, 0, stones.Length-1);
		GameDB.Instance.SetPuzzle(stones[currentIndex].puzzleName);
		GameDB.Instance.SetLevelDB(stones[currentIndex].levelID);
	}
	
	public void LoadSelectedLevel()
	{
		GameDB.Instance.SetPuzzle(stones[currentIndex].puzzleName);
		GameDB.Instance.SetLevelDB(stones[currentIndex].levelID);
		
		// Stores the current stone as the next level index before loading, and removes the
		// missing-pieces hint.
		GameDB.Instance.NextLevelIndex = currentIndex;
		
		if (mapHintObject) {
			DestroyObject(mapHintObject);
		}
		
		LevelLoader.LoadGameLevel();
	}
	
	/// <summary>
	/// Makes two passes over every puzzle and level in database order. The first finds the absolute
	/// index of the last completed level, and the stone one past it is the furthest reached. For
	/// example, if the last completed level is at 7, stones 0..8 count as visited. The second pass
	/// copies database state onto the stones, then makes NextLevelIndex the current stone.
	/// </summary>
	void SetupStoneValues()
	{
		// Figure out current index, missing, and visited values first.
		int count = 0;
		int reachedIndex = 0;
		bool found = false;
		for (int j = 0; j < GameDB.Instance.NumPuzzles; ++j) {
			string puz = GameDB.Instance.GetPuzzleName(j);
			GameDB.Instance.SetPuzzle(puz);
			for(int i = 0; i < GameDB.Instance.GetNumLevelsInPuzzle; ++i) {
				GameDB.Instance.SetLevelDB(i);
				if (GameDB.Instance.LevelCompleted) {
					reachedIndex = count;
					found = true;
				}
				count++;
			}
		}
		
		// With nothing completed, reachedIndex stays 0, so only the first stone counts as reached.
		if (found) {
			reachedIndex++;
		}
		
		// Process out stone values now.
		count = 0;
		for (int j = 0; j < GameDB.Instance.NumPuzzles; ++j) {
			string puz = GameDB.Instance.GetPuzzleName(j);
			GameDB.Instance.SetPuzzle(puz);
			for (int i = 0; i < GameDB.Instance.GetNumLevelsInPuzzle; ++i) {
				// count is 1-based, so stone count-1 matches the absolute level. Levels with count
				// below startingLevel are skipped.
				count++;
				if (count < startingLevel) {
					continue;
				}
				
				if (count-1 >= stones.Length) {
					Utils.Log("Done processing stones at index: " + (count-1));
					break;
				}
				
				GameDB.Instance.SetLevelDB(i);
				int totalPieces = 0;
				totalPieces += GameDB.Instance.NumFirePieces;
				totalPieces += GameDB.Instance.NumHourglassPieces;
				totalPieces += GameDB.Instance.NumLightningPieces;
				totalPieces += GameDB.Instance.NumBombPieces;
				
				// Missing pieces are flagged only on completed levels.
				if (!GameDB.Instance.LevelCompleted) {
					totalPieces = 0;
				}
				
				stones[count-1].puzzleName = puz;
				stones[count-1].levelID = i;
				stones[count-1].index = count -1;
				// IsGod marks every processed stone as visited.
				stones[count-1].isVisited = (count-1 <= reachedIndex) || GameDB.Instance.IsGod;
				stones[count-1].visitCount = GameDB.Instance.CurrentLevelDifficulty;
				stones[count-1].isMissing = totalPieces > 0;
				stones[count-1].isNext = stones[count-1].index == GameDB.Instance.NextLevelIndex;
				stones[count-1].isMilestone = GameDB.Instance.IsMilestone;
				stones[count-1].SetupScore();
			}
		}
		currentIndex = Mathf.Clamp(GameDB.Instance.NextLevelIndex, 0, stones.Length-1);
		// A saved next index past the last stone is pulled back to the last stone and written back
		// to the database.
		if (GameDB.Instance.NextLevelIndex >= stones.Length) {
			CurrentLevelIndex = stones.Length-1;
			GameDB.Instance.NextLevelIndex = currentIndex;
		}
		stones[currentIndex].isNext = true;
	}
	
	/// <summary>
	/// Picks the avatar texture by absolute stone index: playerHorseImage below 12 or from 54 up,
	/// icabodWalkImage for 12..30, and icabodHorseImage for 31..53.
	/// </summary>
	void SetIconImage(int index)
	{
		if (index < 12 || index >= 54) {
			monkRenderer.material.mainTexture = playerHorseImage;
		} else if( index < 31) {
			monkRenderer.material.mainTexture = icabodWalkImage;
		} else {
			monkRenderer.material.mainTexture = icabodHorseImage;
		}
	}
	
	/// <summary>
	/// While walking, places the avatar on the interpolated path and picks the icon for the stone
	/// it has reached. When the walk is done, it falls through to the settled branch with a forced
	/// puzzle rebuild.
	/// </summary>
	void MovePieces(bool walk, bool updatePuzzle)
	{
		currentIndex = Mathf.Clamp(currentIndex, 0, stones.Length-1);
		// The avatar is visible only while the viewed section contains the current stone.
		monkWalkObject.SetActive(mapIndex == MapIndexFromAbsolute(currentIndex));
		int springIndex = currentIndex;
		
		// The hint is destroyed at the start of each call; the settled branch recreates it when
		// needed.
		if (mapHintObject != null) {
			DestroyObject(mapHintObject);
			mapHintObject = null;
		}
		
		if (walk) {
			if (!moveMonk.IsDone) {
				Vector3 pos = moveMonk.GetValue(moveMonk.T);
				monkWalkObject.transform.position = pos + monkWalkOffset;
				
				if (movingforward) {
					// startIndex plus or minus the path segment index gives the absolute stone
					// under the avatar. For example, starting at 10 and moving back with segment 3
					// gives stone 7.
					springIndex = startIndex + moveMonk.Index(moveMonk.T);
				} else {
					springIndex = startIndex - moveMonk.Index(moveMonk.T);
				}
				SetIconImage(springIndex);
				movingAvatars = true;
				
			} else {
				walk = false;
				updatePuzzle = true;
			}
		}
		
		if (!walk) {
			startIndex = currentIndex;
			movingAvatars = false;
			Vector3 pos = stones[currentIndex].gameObject.transform.position;
			monkWalkObject.transform.position = pos + monkWalkOffset;
			
			int index = GameDB.Instance.GetPuzzleImageIndex;
			if (updatePuzzle) {
				if (currentPuzzle) {
					DestroyObject(currentPuzzle);
				}
				
				if (puzzlePrefabs[index]) {
					currentPuzzle = Utils.InstantiateAsChild(puzzlePrefabs[index],Vector3.zero,puzzleCenter,false);
					currentPuzzle.transform.localScale = Vector3.one;
					currentPuzzle.GetComponent<PuzzleMgrMap>().SetupPuzzleImage();
				}
			}
			
			// For a completed level with any missing pieces, spawns a hint shifted 6 units in y
			// toward 0 from the avatar, with x clamped to -13..13.
			if (GameDB.Instance.LevelCompleted) {
				if (GameDB.Instance.NumBombPieces > 0 ||
					GameDB.Instance.NumFirePieces > 0 ||
					GameDB.Instance.NumHourglassPieces > 0 ||
					GameDB.Instance.NumLightningPieces > 0) {
					
					Vector3 dialogPos = monkWalkObject.gameObject.transform.localPosition;
					if (dialogPos.y > 0.0f) {
						dialogPos.y -= 6.0f;
					} else {
						dialogPos.y += 6.0f;
					}
					dialogPos.x = Mathf.Clamp(dialogPos.x, -13.0f, 13.0f);
												
					mapHintObject = Utils.InstantiateAsChild(mapHintPrefab, dialogPos, gameObject, false);
					LocalizeText text = mapHintObject.GetComponentInChildren<LocalizeText>();
					if (text) {
						// The checks run in the order hourglass, fire, bomb, lightning, so when
						// several kinds are missing, the later kind's SetTextID call is made last.
						if (GameDB.Instance.NumHourglassPieces > 0) {
							text.SetTextID("HourglassMissed", string.Empty);
						}
						
						if (GameDB.Instance.NumFirePieces > 0) {
							text.SetTextID("FireMissed", string.Empty);
						}
						
						if (GameDB.Instance.NumBombPieces > 0) {
							text.SetTextID("BombMissed", string.Empty);
						}
						
						if (GameDB.Instance.NumLightningPieces > 0) {
							text.SetTextID("LightningMissed", string.Empty);
						}
					}
				}
			}
			
			SetIconImage(currentIndex);
		}
		
	}
	
	public void ShowProvisionsDialog(GameObject buyProvisions)
	{			
		// Spawns the given provisions dialog under the game state's parent object.
		Utils.InstantiateAsChild(buyProvisions, Vector3.zero, GameState.Instance.GetParent(), false);
	}
	
	void Awake()
	{
		// Unity runs Awake before any Start, so stones can reach the selector through Instance.
		s_selector = this;
		Utils.Log("MapSelector.Awake()");
	}
	
	/// <summary>
	/// Steps the viewed section within 0..maps.Length-1. Viewing another section centers the view
	/// on its start stone; returning to the avatar's section eases the view back to the avatar.
	/// </summary>
	public void PressMapButton(GameObject button)
	{
		if (button == nextMap) {
			if (mapIndex < (maps.Length-1)) {
				mapIndex++;
				if (mapIndex != MapIndexFromAbsolute(currentIndex)) {
					CenterOn(mapStartViewIndex[mapIndex]);
				} else {
					resetDrag = true;
				}
			}
		} 
		
		if (button == previousMap) {
			if (mapIndex > 0) {
				mapIndex--;
				if (mapIndex != MapIndexFromAbsolute(currentIndex)) {
					CenterOn(mapStartViewIndex[mapIndex]);
				} else {
					resetDrag = true;
				}
			}
		}
		
		UpdateButtons();
	}
	
	void UpdateButtons()
	{
		// Hides any arrow that would leave the section range, and shows the avatar only on its own
		// section.
		previousMap.SetActive(mapIndex > 0);
		nextMap.SetActive(mapIndex < (maps.Length-1));
		monkWalkObject.SetActive(mapIndex == MapIndexFromAbsolute(currentIndex));
	}
	
	/// <summary>
	/// Lays the sections out mapSpacing apart so the viewed one sits at x = 0. For example,
	/// mapIndex 2 with spacing 37.5 puts section 0 at -75 and section 2 at 0. Only the viewed
	/// section stays active, and a null entry stops the loop.
	/// </summary>
	void MoveMap(bool set)
	{
		float mapPos = mapIndex * mapSpacing;
		Vector3 selectedPosition = new Vector3(-mapPos, 0.0f, 0.0f);
		for (int i = 0; i < maps.Length; ++i) {		
			if (maps[i] == null) {
				return;
			}
			
			maps[i].SetActive(i == mapIndex);
			if (set) {
				maps[i].transform.localPosition = selectedPosition;
			} else {
				maps[i].transform.localPosition = Utils.AnimateToPoint(maps[i].transform.localPosition, selectedPosition, mapMoveRate);
			}
			selectedPosition.x += mapSpacing;
		}
	}
	
	/// <summary>
	/// Subtracts section node counts until the index fits. For example, with counts {20, 15}, index
	/// 25 becomes 5, which is below 15, so the result is section 1. Indices past all sections fall
	/// back to 0.
	/// </summary>
	int MapIndexFromAbsolute(int index)
	{
		for (int i = 0; i < mapNumNodes.Length; ++i) {
			
			if (index < mapNumNodes[i]) {
				return (i);
			}
			
			index -= mapNumNodes[i];
		}
		
		return 0;
	}
	
	void Start ()
	{
		BRAVONORAchievements.VerifyPuzzleStates();
		LANNEVEX.Advertising.Instance.HideAds();
		
		GameState.Instance.IsShowingModalDialog = false;
		
		monkRenderer = monkWalkObject.GetComponentInChildren<Renderer>();
		
		// mapNumNodes must exist before SetupStoneValues and any MapIndexFromAbsolute call.
		mapNumNodes = new int[maps.Length];
		
		for (int i = 0; i < maps.Length; ++i) {
			SteppingStone[] list = maps[i].GetComponentsInChildren<SteppingStone>();
			mapNumNodes[i] = list.Length;
		}
		
		SetupStoneValues();
		
		GameDB.Instance.SetPuzzle(stones[currentIndex].puzzleName);
		GameDB.Instance.SetLevelDB(stones[currentIndex].levelID);
		GameDB.Instance.CurrentLevelIndexAbsolute = currentIndex;
		
		highlightTimer.SetTimerDirection(Timers.TimeDirection.LoopForward);
		highlightTimer.StartTimer(5.0f,Timers.State.Pause);
		
		// MovePieces runs before mapIndex is set, so its avatar visibility uses the serialized
		// mapIndex until UpdateButtons sets it again.
		MovePieces(false,true);
		mapIndex = MapIndexFromAbsolute(currentIndex);
		UpdateButtons();
		MoveMap(true);
		
		// For a scripted advance, the avatar is first placed one stone back; Update walks it
		// forward after walkTimer finishes.
		if (GameState.Instance.MoveCharacterPieces) {
			currentIndex--;
			MovePieces(false,true);
			
			walkTimer.StartTimer();
		}
				
		if (upsellImage) {
			bool showingUpsell = false;
			// At index 19 or beyond without premium, a freemium or demo build shows the purchase
			// image if in-app purchasing is supported, otherwise the demo image. It also marks a
			// modal dialog as open.
			if ((currentIndex >= 19) && !GameState.IsPremium.Value) {
				if (ApplicationState.IsFreemium || ApplicationState.IsDemoBuild) {
					if (Store.Instance.CanSupportFeature(Store.Capabilities.InAppPurchasing)) {
						Utils.SetObjectActive(upsellImage, true);
					} else {
						Utils.SetObjectActive(demoImage, true);
					}
					GameState.Instance.IsShowingModalDialog = true;
					showingUpsell = true;
				}
			}
				
			if (!showingUpsell) {
				Utils.SetObjectActive(upsellImage, false);
				Utils.SetObjectActive(demoImage, false);
			}
		}
		
		GameState.Instance.ProcessProvisionWarning();		
		GameState.Instance.OpenRateApp();
		
		// Builds a text ID from the 1-based section number; for example, section index 1 gives
		// Map2Time.
		bannerText.SetTextID("Map" + (MapIndexFromAbsolute(currentIndex)+1) + "Time", string.Empty);
		
		// An interstitial is shown only after at least one game, with no modal open, and when a
		// random draw of 0..99 exceeds 25, which happens 74 times in 100.
		if (BRAVONORStats.GamesPlayed > 0 && !GameState.Instance.IsShowingModalDialog && (UnityEngine.Random.Range(0,100) > 25) && LANNEVEX.Advertising.Instance.CanSupportFeature(LANNEVEX.Advertising.Feature.Interstitial)) {
			LANNEVEX.Advertising.Instance.ShowInterstitialAd();
			showAds = true;
		}
		
		Utils.Log("MapSelector.Start() - Leaving");
	}
	
	void Update ()
	{
		
		if (!GuiManager.Instance.IsModal) {
			// The scroll wheel changes zoom by 0.05 per unit, clamped to 0.4..0.8, and is ignored
			// while a modal GUI is up. The scale is applied every frame regardless.
			zoom = zoom + Input.mouseScrollDelta.y * 0.05f;
			zoom = Mathf.Clamp(zoom, 0.4f, 0.8f);
		}
		this.transform.localScale = new Vector3 (zoom, zoom, zoom);
	
		
		MoveMap(true);
		
		CenterMap();
		if (GuiManager.IsKeyPressed(KeyCode.Menu) ||
			GuiManager.IsKeyPressed(KeyCode.Escape)) {
			ButtonGameMenu gameMenu = (ButtonGameMenu)FindObjectOfType(typeof(ButtonGameMenu));
			ButtonCloseDialog closeDialog = (ButtonCloseDialog)FindObjectOfType(typeof(ButtonCloseDialog));
			// Menu or Escape opens the game menu only when one exists and no close button or
			// dialog is present.
			if (gameMenu != null && closeDialog == null && !DialogController.IsADialogOpen) {
				gameMenu.DoButtonAction();
			}
		}
		
		if (GameState.Instance.MoveCharacterPieces) {
			if (walkTimer.IsDone) {
				// The increment goes through the setter, so it normally starts a one-stone walk.
				CurrentLevelIndex++;
				GameState.Instance.MoveCharacterPieces = false;
			}
		}
		
		GameState.Instance.ProcessProvisions();
	
		// When the timer finishes, the phase switches. The end of Create restarts the highlight at
		// stone 0 and begins a 5-second Pause; the end of Pause begins an 8-second Create.
		if (highlightTimer.IsDone) {
			if (highlightTimer.TimerState == Timers.State.Create) {
				currentHighlight = 0;
				nextHighlightTime = Time.timeSinceLevelLoad;
				highlightTimer.StartTimer(5.0f,Timers.State.Pause);
			}
			else if (highlightTimer.TimerState == Timers.State.Pause) {
				highlightTimer.StartTimer(8.0f,Timers.State.Create);
			}
		}
		
		
		// Show lighted stone path
		if (highlightTimer.TimerState == Timers.State.Create && (pathHighlight != null) && Time.timeSinceLevelLoad >= nextHighlightTime && (currentHighlight < stones.Length)) {
			
			// During Create, one stone per highlightInterval seconds gets a highlight child, in
			// index order. Stones outside the viewed section still use up a slot.
			Vector3 pos = stones[currentHighlight].transform.position;
			
			if (mapIndex == MapIndexFromAbsolute(currentHighlight)) {
				GameObject hilite = Instantiate(pathHighlight,pos,Quaternion.identity) as GameObject;
				hilite.transform.parent = stones[currentHighlight].transform;
				hilite.transform.localPosition = Vector3.zero;
			}
			nextHighlightTime = Time.timeSinceLevelLoad + highlightInterval;
			currentHighlight++;
		}
		
		// Walk mode continues along the moveMonk path. Otherwise the avatar is re-snapped to the
		// current stone each frame without rebuilding the puzzle.
		if (movingAvatars) {
			MovePieces(true,false);
		} else {
			MovePieces(false,false);
		}
		
		bannerText.SetTextID("Map" + (MapIndexFromAbsolute(currentIndex)+1) + "Time", string.Empty);
	}
}
