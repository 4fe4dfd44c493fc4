/*
 * Creates the game's tutorial entries once, registers each with TutorialManager, and keeps the
 * returned items in public fields that other code reaches through Instance. Each entry is a
 * BRAVONORTutorial, or a subclass whose IsOkToShow getter adds its own gate (drop count, ball
 * count, coins, renderer flags or a timer) to the shared race-mode and mission checks. Completion
 * is stored in GameDB under the title followed by "tutorialcomplete". Instance is null until Start
 * has run, and hiding the wildcard tutorial is what lets the coins tutorial appear.
 */
using UnityEngine;

public class BRAVONORTutorials : MonoBehaviour
{
	public Material dropMarbleImage;
	public Material puzzleImage;
	public Material selectMultiImage;
	public Material pressHoldLaserImage;
	public Material usePowerWheelImage;
	public Material useBombImage;
	public Material useFireImage;
	public Material coinImage;

	public TutorialItem tutorialDropMarble;
	public TutorialItem tutorialConnectPuzzles;
	public TutorialItem tutorialUseMulti;
	public TutorialItem tutorialShowCoins;
	public TutorialItem tutorialUseLaser;
	public TutorialItem tutorialUsePowerWheel;
	public TutorialItem tutorialUseBomb;
	public TutorialItem tutorialUseFire;

	/// <summary>
	/// Set only in Start, so Instance returns null before this component has started.
	/// </summary>
	static BRAVONORTutorials s_Mgr;

	public static BRAVONORTutorials Instance
	{
		get{
			return s_Mgr;
		}
	}

	void Start ()
	{
		s_Mgr = this;
		DontDestroyOnLoad(this);

		// Mobile and desktop use different title keys, so each platform's drop tutorial has its
		// own saved completion flag.
		if( Utils.IsMobileDevice)
		{
			tutorialDropMarble = TutorialManager.Instance.AddTutorialItem( new BRAVONORTutorial("tutorialDrop", null, dropMarbleImage, ArrowPoint.TargetLocation.None) );
		}
		else
		{
			tutorialDropMarble = TutorialManager.Instance.AddTutorialItem( new BRAVONORTutorial("tutorialMouse", null, dropMarbleImage, ArrowPoint.TargetLocation.None) );
		}

		tutorialConnectPuzzles = TutorialManager.Instance.AddTutorialItem( new BRAVONORTutConnect("tutorialConnect", null, puzzleImage, ArrowPoint.TargetLocation.None) );
		tutorialUseMulti = TutorialManager.Instance.AddTutorialItem( new BRAVONORTutWildcard("tutorialMulti", "missionusewildcard", selectMultiImage, ArrowPoint.TargetLocation.MultiColor) );
		tutorialShowCoins = TutorialManager.Instance.AddTutorialItem( new BRAVONORTutCoins("tutorialCoins", null, coinImage, ArrowPoint.TargetLocation.Coins) );
		tutorialUseLaser = TutorialManager.Instance.AddTutorialItem( new BRAVONORTutorial("tutorialLaser", "missionlaser5times", pressHoldLaserImage, ArrowPoint.TargetLocation.None) );
		// Uses the constructor without a location, which points the arrow at all four power wheel
		// directions.
		tutorialUsePowerWheel = TutorialManager.Instance.AddTutorialItem( new BRAVONORTutPower("tutorialPower", "missionchargePowerWheel", usePowerWheelImage) );
		tutorialUseBomb = TutorialManager.Instance.AddTutorialItem( new BRAVONORTutBomb("tutorialBomb", null, useBombImage, ArrowPoint.TargetLocation.Bomb) );
		tutorialUseFire = TutorialManager.Instance.AddTutorialItem( new BRAVONORTutFire("tutorialFire", null, useFireImage, ArrowPoint.TargetLocation.Fire) );

		// Keeps the coins tutorial hidden until BRAVONORTutWildcard.NotifyHide sets this back to
		// true.
		Instance.tutorialShowCoins.IsOkToShow = false;
	}






	/// <summary>
	/// A tutorial entry whose completion flag is kept in GameDB and is only shown in non-race
	/// modes, and only when its mission, if it has one, is active.
	/// </summary>
	public class BRAVONORTutorial : TutorialItem
	{	
		public string title;
		public Material image;
		public ArrowPoint.TargetLocation[] targets;
		/// <summary>
		/// Null means the entry does not depend on any mission.
		/// </summary>
		public string missionDependent;
		public DatabaseBool completed;
		
		public BRAVONORTutorial(string title, string mission, Material image, ArrowPoint.TargetLocation location)
		{
			targets = new ArrowPoint.TargetLocation[1];
			targets[0] = location;

			this.title = title;
			this.image = image;
			this.missionDependent = mission;
			// For example, the title "tutorialLaser" gives the key
			// "tutorialLasertutorialcomplete", which defaults to false.
			this.completed = GameDB.Instance.GetDBBool(title + "tutorialcomplete", false);
		}
		

		public BRAVONORTutorial(string title, string mission, Material image)
		{
			targets = new ArrowPoint.TargetLocation[4];
			targets[0] = ArrowPoint.TargetLocation.PowerWheelDown;
			targets[1] = ArrowPoint.TargetLocation.PowerWheelUp;
			targets[2] = ArrowPoint.TargetLocation.PowerWheelLeft;
			targets[3] = ArrowPoint.TargetLocation.PowerWheelRight;

			this.title = title;
			this.image = image;
			this.missionDependent = mission;
			this.completed = GameDB.Instance.GetDBBool(title + "tutorialcomplete", false);
		}

		public override bool IsCompleted 
		{
			get
			{
				return completed.Value;
			}
			// Every assignment, true or false, flushes the flag and saves the database and
			// GameSaver, but only true marks the database dirty.
			set
			{
				if(value)
				{
					GameDB.Instance.IsDirty = true;
				}
				completed.Value = value; 
				completed.Flush();
				GameDB.Instance.SaveDatabase();
				GameSaver.Instance.Flush();
			}
		}

		public virtual bool GameOverCompletion
		{
			// Assigning this has no effect in this class.
			set
			{
			}
		}

		public override bool IsOkToShow
		{
			get
			{
				// Subclass getters that return before calling base skip this race-mode check.
				if( GameState.Instance.PlayMode == GameState.GamePlayMode.Race )
				{
					return false;
				}

				if( missionDependent == null )
					return base.IsOkToShow;


				bool missionExists = false;
				// The title match ignores case. On the first match, inside a level, more than 5
				// drops are needed (5 gives false, 6 gives true), and the callback then returns
				// false. If no active mission matches, the result stays false.
				MissionManager.Instance.EnumerateActiveMissions(
					delegate(MissionItem item)
					{
						if( item.Title.ToLower() == missionDependent.ToLower() )
						{
							if(LevelState.Instance != null)
							{
								missionExists = (LevelState.Instance.DropCount > 5);
							}
							else
							{
								missionExists = true;
							}						

							return false;
						}
						return true;
					}
					);

				return missionExists;
			}
		}
	}

}




/// <summary>
/// Inside a level this shows only when the power wheel is full and more than 15 drops have been
/// made, without consulting the base rules. Outside a level it uses the base rules.
/// </summary>
class BRAVONORTutPower : BRAVONORTutorials.BRAVONORTutorial
{
	public BRAVONORTutPower(string title, string mission, Material image) : base(title, mission, image) {}

	public override bool IsOkToShow
	{
		get
		{
			if( LevelState.Instance != null )
			{
				return ( Mathf.Approximately(1.0f, LevelState.Instance.PowerWheelPercentage) && LevelState.Instance.DropCount > 15 );
			}
			return base.IsOkToShow;
		}
	}
}



class BRAVONORTutConnect : BRAVONORTutorials.BRAVONORTutorial
{
	/// <summary>
	/// Latches true once fewer than 10 standard balls are seen and stays true for this object's
	/// lifetime.
	/// </summary>
	bool IsOk = false;

	public BRAVONORTutConnect(string title, string mission, Material image, ArrowPoint.TargetLocation location) : base(title ,mission, image, location) {}


	public override bool IsCompleted
	{
		set
		{
			Utils.Log("BRAVONORTutConnect was marked as completed");
			base.IsCompleted = value;
		}
		get
		{
			return base.IsCompleted;
		}
	}

	public override bool IsOkToShow
	{
		get
		{
			if( GameDB.Instance.IsFreeStylePlay )
				return false;

			if( BallRenderer.Instance != null )
			{
				IsOk = IsOk || (BallRenderer.Instance.GetNumStandardBalls() < 10);
				return IsOk;
			}
			return base.IsOkToShow;
		}
	}

}

class BRAVONORTutWildcard : BRAVONORTutorials.BRAVONORTutorial
{
	public BRAVONORTutWildcard(string title, string mission, Material image, ArrowPoint.TargetLocation location) : base(title ,mission, image, location) {}

	public override bool IsOkToShow
	{
		get
		{
			if( LevelState.Instance != null )
			{
				// Needs more than 10 drops as well as the base mission check.
				return (LevelState.Instance.DropCount > 10 && base.IsOkToShow); 
			}
			return base.IsOkToShow;
		}
	}

	public override void NotifyHide()
	{
		BRAVONORTutorials.Instance.tutorialShowCoins.IsOkToShow = true;
		base.NotifyHide();
	}
}

class BRAVONORTutCoins : BRAVONORTutorials.BRAVONORTutorial
{
	Timers.Elapsed timer;

	/// <summary>
	/// Only the getter is overridden, so this assignment goes to the inherited setter.
	/// </summary>
	public BRAVONORTutCoins(string title, string mission, Material image, ArrowPoint.TargetLocation location) : base(title ,mission, image, location) {IsOkToShow = false;}

	
	public override bool IsOkToShow
	{
		get
		{
			// More than 10 on the timer marks the tutorial completed and hides it, and each later
			// call saves the flag again.
			if( timer != null && timer.ElapsedTime > 10 )
			{
				IsCompleted = true;
				return false;
			}

			return base.IsOkToShow; 
		}
	}

	public override void NotifyStartShowing()
	{
		// Each time showing starts, the timer restarts from zero.
		timer = new Timers.Elapsed();
		timer.StartTimer();
		base.NotifyStartShowing();
	}
}

class BRAVONORTutBomb : BRAVONORTutorials.BRAVONORTutorial
{
	public BRAVONORTutBomb(string title, string mission, Material image, ArrowPoint.TargetLocation location) : base(title ,mission, image, location) {}


	public override bool IsOkToShow
	{
		get
		{
			// Needs the renderer's bomb flag and at least 250 coins: 249 coins hides the tutorial.
			if( BallRenderer.Instance != null && BallRenderer.Instance.IsOkToShowBombTutorial && GameState.Coins >= 250 )
			{
				return base.IsOkToShow; 
			}
			return false;
		}
	}
}

class BRAVONORTutFire : BRAVONORTutorials.BRAVONORTutorial
{
	public BRAVONORTutFire(string title, string mission, Material image, ArrowPoint.TargetLocation location) : base(title ,mission, image, location) {}
	
	
	public override bool IsOkToShow
	{
		get
		{
			if( BallRenderer.Instance != null && BallRenderer.Instance.IsOkToShowFireTutorial )
			{
				return base.IsOkToShow; 
			}
			return false;
		}
	}
}
