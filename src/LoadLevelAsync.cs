/*
 * Starts an asynchronous scene load once a real-time delay passes, feeding its progress to an
 * optional bar and to text through a "%percent%" token. LoadLevel arms the request; Update waits
 * for the start time, creates the load operation once, and refreshes the displays each frame. When
 * a level finishes loading, a real-time timer starts and the object destroys itself after more
 * than a second.
 */
using UnityEngine;

public class LoadLevelAsync : MonoBehaviour 
{
	public ProgressBarMesh progressBar;
	public LocalizeText text;
	public string levelName;
	public float delay;
	public bool runAutomatically;

	private AsyncOperation operation;
	private float startTime;
	private bool running;
	private Timers.Elapsed autoKill;

	public void LoadLevel()
	{
		// Real time since startup ignores time scale, so the delay runs even while the game is
		// paused.
		startTime = Time.realtimeSinceStartup + delay;
		running = true;

		if( text )
		{
			text.CustomParser = new StringFormatter.ParseString( parsePercentage );
			text.RebuildText();
		}
	}

	public void LoadLevel( string levelName )
	{
		this.levelName = levelName;
		LoadLevel();
	}

	/// <summary>
	/// Progress 0.456 gives "45"; before the load starts it reports "0".
	/// </summary>
	private string parsePercentage( ref string key )
	{
		switch ( key )
		{
			case "%percent%":
				{
					if ( operation == null )
						return "0";
					else
						return ( (int) ( operation.progress * 100 ) ).ToString();
				}
		}
		return null;
	}

	public void BeginLoadLevelAsync( string levelName, float delay )
	{
		this.delay = delay;
		startTime = Time.realtimeSinceStartup + delay;
		Utils.Log( "Request the load at " + startTime + " Current time: " + Time.realtimeSinceStartup + " Delay is: " + delay );
		this.levelName = levelName;
		LoadLevel();
	}

	void OnLevelWasLoaded( int level )
	{ 
		autoKill = new Timers.Elapsed();
		autoKill.Source = Timers.TimeSource.RealTime;
		autoKill.StartTimer();
	}

	// Use this for initialization
	void Start () 
	{
		if ( runAutomatically )
			LoadLevel();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( startTime > Time.realtimeSinceStartup || !running )
			return;


		if ( operation == null )
		{
			// Created on the first due frame only; later frames just read its progress.
			operation = Application.LoadLevelAsync( levelName );
		}
		
		if ( progressBar )
			progressBar.progress = operation.progress;

		if ( text )
			text.RebuildText();

		if( autoKill != null && autoKill.ElapsedTime > 1 )
			DestroyObject( gameObject );
	}
}
