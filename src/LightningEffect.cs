/*
 * Draws animated lightning each frame: a spinning orb sprite on each ball added through ZapBall,
 * and a bolt between each pair added by ConnectLightning. The object starts hidden;
 * SetupLightningEffect sizes the buffers, tints the material and shows it, and Stop hides it
 * again. Every Update clears and redraws from live ball positions, and frames advance on
 * 0.1625-second steps of level time.
 */
using UnityEngine;
using System.Collections.Generic;
using Timers;


public class LightningEffect : LightningAtlas
{
	/// <summary>
	/// One bolt between two balls, with its own frame and the level time after which that frame
	/// advances.
	/// </summary>
	class BallList
	{
		public BallDescriptor 	ball1;
		public BallDescriptor 	ball2;
		
		public ID 		ballID;
		public ID		lineID;
		public float 	nextTimeChange;
	};
	
	static LightningEffect s_effect;
	List<BallList> list;
	List<BallDescriptor> ballList;
	int count;
	ID ballID;
	float nextBallTime;
	
	public static LightningEffect Instance
	{
		get
		{
			return s_effect;
		}
	}
	
	public void SetupLightningEffect( int numBalls, Color color )
	{
		// Two extra lines for the Arch ball lines
		numBalls+=2;
		// Sprite capacity is three per ball, counting the two extra: 10 balls become 12 and
		// reserve 36.
		Setup( numBalls * 3, false, false );
		
		list = new List<BallList>();
		list.Capacity = numBalls * 3;
		
		ballList = new List<BallDescriptor>();
		ballList.Capacity = numBalls;
		
		nextBallTime = 0.0f;
		
		ballID = ID.LIGHTNINGORB16;
		GetComponent<MeshRenderer>().material.color = color;
		
		gameObject.SetActive( true );
		count = 0;
	}
	
	public void Stop()
	{
		count = 0;
		
		gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Pairs are appended without a duplicate check, and count tells Update how many to draw.
	/// </summary>
	public void ConnectLightning( BallDescriptor ball1, BallDescriptor ball2 )
	{
		BallList newBall = new BallList();
		newBall.ball1 = ball1;
		newBall.ball2 = ball2;
		
		newBall.ballID = ID.LIGHTNINGORB1;
		newBall.lineID = ID.LIGHTNINGBOLT;
		
		list.Add( newBall );
		count++;
	}
	
	/// <summary>
	/// Balls match by ballIndex, so zapping the same ball twice adds it once; null entries are
	/// skipped while searching.
	/// </summary>
	public void ZapBall( BallDescriptor ball )
	{
		if( ball == null )
			return;
		
		for( int i=0; i<ballList.Count; i++ )
		{
			if( ballList[ i ] == null )
				continue;
			
			if( ballList[ i ].ballIndex == ball.ballIndex )
				return;
		}
		
		ballList.Add( ball );
	}
	
	public void RemoveBall( BallDescriptor ball )
	{
		if( ball == null )
			return;
		
		for( int i=0; i<ballList.Count; i++ )
		{
			if( ballList[ i ] == null )
				continue;
			
			if( ballList[ i ].ballIndex == ball.ballIndex )
			{
				ballList.RemoveAt( i );
				return;
			}
		}
	}
	
	// Use this for initialization
	void Awake()
	{
		// Instance is set here, and the object stays hidden until SetupLightningEffect shows it.
		s_effect = this;
		gameObject.SetActive( false );
	}
	
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Sprites are rebuilt every frame, so they follow the balls as they move.
		ClearSprites();
		
		// The shared orb frame cycles ORB1 to ORB16 and wraps back, one step per timer expiry;
		// since setup starts at ORB16, the first step gives ORB1.
		if( Time.timeSinceLevelLoad > nextBallTime )
		{
			switch( ballID )
			{
			case ID.LIGHTNINGORB1:
				ballID = ID.LIGHTNINGORB2;
				break;
			case ID.LIGHTNINGORB2:
				ballID = ID.LIGHTNINGORB3;
				break;
			case ID.LIGHTNINGORB3:
				ballID = ID.LIGHTNINGORB4;
				break;
			case ID.LIGHTNINGORB4:
				ballID = ID.LIGHTNINGORB5;
				break;
			case ID.LIGHTNINGORB5:
				ballID = ID.LIGHTNINGORB6;
				break;
			case ID.LIGHTNINGORB6:
				ballID = ID.LIGHTNINGORB7;
				break;
			case ID.LIGHTNINGORB7:
				ballID = ID.LIGHTNINGORB8;
				break;
			case ID.LIGHTNINGORB8:
				ballID = ID.LIGHTNINGORB9;
				break;
			case ID.LIGHTNINGORB9:
				ballID = ID.LIGHTNINGORB10;
				break;
			case ID.LIGHTNINGORB10:
				ballID = ID.LIGHTNINGORB11;
				break;
			case ID.LIGHTNINGORB11:
				ballID = ID.LIGHTNINGORB12;
				break;
			case ID.LIGHTNINGORB12:
				ballID = ID.LIGHTNINGORB13;
				break;
			case ID.LIGHTNINGORB13:
				ballID = ID.LIGHTNINGORB14;
				break;
			case ID.LIGHTNINGORB14:
				ballID = ID.LIGHTNINGORB15;
				break;
			case ID.LIGHTNINGORB15:
				ballID = ID.LIGHTNINGORB16;
				break;
			case ID.LIGHTNINGORB16:
				ballID = ID.LIGHTNINGORB1;
				break;
			}
			
			nextBallTime = Time.timeSinceLevelLoad + 0.1625f;
		}


		for( int i=0; i < ballList.Count; i++ )
		{
			if( ballList[ i ] == null || ballList[ i ].IsActive == false )
				continue;
			
			Vector3 pos = ballList[ i ].Position;
			pos.z--;
			// The orb is drawn at 1.5 times the ball radius, with its angle growing with level
			// time times pi.
			DrawSpriteRotated( ballID, pos, ballList[ i ].Radius * 1.5f, Time.timeSinceLevelLoad * Mathf.PI );
		}
		
		// A pair is skipped while either ball is null or inactive, and its frame then stays put
		// too.
		for( int i=0; i < count; i++ )
		{
			if( list[ i ].ball1 == null || list[ i ].ball1.IsActive == false )
				continue;

			if( list[ i ].ball2 == null || list[ i ].ball2.IsActive == false )
				continue;
			
			Vector3 start = list[ i ].ball1.Position;
			start.z--;
			
			if( list[ i ].ball2 != null )
			{
				Vector3 end = list[ i ].ball2.Position;
				end.z--;
				
				Rect lineUV = GetAtlasRect( list[ i ].lineID );
					
				DrawLineSegment( start, end, 2.0f, ref lineUV, Color.white );
				
			}
			
			// Each bolt cycles its own four frames on its own 0.1625-second timer.
			if( Time.timeSinceLevelLoad > list[ i ].nextTimeChange )
			{
				switch( list[ i ].lineID )
				{
				case ID.LIGHTNINGBOLT:
					list[ i ].lineID = ID.LIGHTNINGBOLT2;
					break;
				case ID.LIGHTNINGBOLT2:
					list[ i ].lineID = ID.LIGHTNINGBOLT3;
					break;
				case ID.LIGHTNINGBOLT3:
					list[ i ].lineID = ID.LIGHTNINGBOLT4;
					break;
				case ID.LIGHTNINGBOLT4:
					list[ i ].lineID = ID.LIGHTNINGBOLT;
					break;
				}
				
				list[ i ].nextTimeChange = Time.timeSinceLevelLoad + 0.1625f;
			}
		}
	}
}
