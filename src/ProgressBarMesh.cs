/*
 * Draws a horizontal progress bar across unit width 0..1 as up to three sprites through the
 * SpriteRender base. Each frame, Update calls the UpdateProgress hook for subclasses and then
 * RebuildMesh, which does nothing unless progress changed.
 */
using UnityEngine;

[AddComponentMenu("User Interfaces/Progress Bar")]
[ExecuteInEditMode]
public class ProgressBarMesh : SpriteRender
{
	/// <summary>
	/// Starts at MaxValue so the first RebuildMesh always builds.
	/// </summary>
	private float lastProgress = float.MaxValue;	

	public enum Style
	{
		Grow,
		Slider
	};
	
	public float progress = 0.0f;
	public Style style;
	
	public float endPieceWidth = 0.1f;
	public float endPieceUVWidth = 0.1f;
	
	public float Progress
	{
		get{return progress; }
		// Setting Progress clamps to 0..1 and rebuilds right away.
		set{ progress = Mathf.Min( 1.0f, Mathf.Max( 0.0f, value )); RebuildMesh(false); }
	}
	
	private Rect[] rect = new Rect[3];
	

	public void RebuildMesh( bool forceRebuild )
	{
		if( !forceRebuild && 
			lastProgress == progress )
				return;
		if(MaxSprites < 3 )
			Setup(3);

		progress = Mathf.Min( 1.0f, Mathf.Max( 0.0f, progress ));
				
		lastProgress = progress;
		ClearSprites();
		
		if( style == Style.Grow )
		{		
			// In Grow, the left cap, the middle and the right cap each fill in turn. With
			// endPieceWidth 0.1 and progress 0.05, firstT is 0.5, giving a cap 0.05 wide.
			float firstT = progress / endPieceWidth;
			
			if( firstT > 1.0f )	firstT = 1.0f;
			
			Rect firstRect = new Rect( 0.0f, 0.0f, endPieceUVWidth * firstT , 1.0f );
			AddSprite(				
				0.0f, -0.5f, endPieceWidth*firstT,	0.5f, 0.0f,
				ref firstRect );
			
			float middleWidth = 1.0f - (endPieceWidth*2.0f);
			
			// With progress 0.5, middleWidth is 0.8 and middleT is 0.4/0.8 = 0.5, so the middle
			// sprite ends at 0.1 + 0.4 = 0.5.
			float  middleT = (progress - endPieceWidth ) /middleWidth;
			
			if( middleT > 0)
			{			
				if( middleT > 1.0f) middleT = 1.0f;
				Rect middleRect = new Rect(  endPieceUVWidth, 0.0f, (1.0f - (endPieceUVWidth*2.0f)) * middleT , 1.0f );
				
				
				AddSprite(				
					endPieceWidth, -0.5f, endPieceWidth + middleWidth*middleT,	0.5f, 0.0f,
					ref middleRect );
			}
			
			// This stays negative until progress passes 0.9 (with 0.1 caps); at 1.0 it gives lastT
			// = 1 and a full right cap.
			float  lastT = (progress - middleWidth - endPieceWidth ) /endPieceWidth;		
			
			if( lastT > 0)
			{			
				if( lastT > 1.0f) lastT = 1.0f;
				Rect lastRect = new Rect(  1.0f - endPieceUVWidth, 0.0f, endPieceUVWidth , 1.0f );
				
				float lastX = 1.0f - (endPieceWidth );
				AddSprite(				
					lastX, -0.5f, lastX+endPieceWidth*lastT,	0.5f, 0.0f,
					ref lastRect );
			}
		}
		
		if( style == Style.Slider )
		{
			// In Slider, the single sprite grows to width `progress` while the UV x origin moves
			// from 1 toward 0.
			Rect firstRect = new Rect( 1.0f-progress, 0.0f, 1.0f, 1.0f );
			AddSprite(				
				0.0f, -0.5f, progress,	0.5f, 0.0f,
				ref firstRect );
		}
	}

	// Use this for initialization
	void Awake ()
	{
		Setup(3);
		
		rect[0] = new Rect( 0.0f, 0.0f, endPieceWidth, 1.0f );
		rect[1] = new Rect( endPieceWidth, 0.0f, 1.0f-(endPieceWidth*2.0f), 1.0f );
		rect[2] = new Rect( 1.0f - endPieceWidth, 0.0f, endPieceWidth, 1.0f );
		
	}
	public virtual void UpdateProgress()
	{
	}
	
	void Update()
	{
		UpdateProgress();
		
		RebuildMesh(false);
	}

}
