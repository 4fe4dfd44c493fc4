/*
 * Records every ball of a chosen type with its position, then walks them as a chain: each lookup
 * marks a ball as hit and picks the closest ball not yet hit.
 */
using UnityEngine;
using Timers;

public class LightningBlast : SpriteRender
{
	
	BallDescriptor[] ballList;
	Vector3[] ballPos;
	bool[] hitList = null;

	/// <summary>
	/// Needs BeginBlast first, since hitList starts null. Squared distances sort the same as real
	/// ones, and the result is -1 once every ball is hit.
	/// </summary>
	int FindNearestHit( int index )
	{
		hitList[ index ] = true;
		Vector3 pos = ballPos[ index ];
		float distance = float.MaxValue;
		int resultIndex = -1;
		
		for( int i=0; i< ballList.Length; i++ )
		{
			if( hitList[ i ] )
				continue;
			
			Vector3 delta = pos - ballPos[ i ];
			
			if( delta.sqrMagnitude < distance )
			{
				resultIndex = i;
				distance = delta.sqrMagnitude;
			}
		}
		
		return resultIndex;
	}
	
	public void BeginBlast( BallRenderer.BallType ballType )
	{
		Vector3 position = PowerArea.Instance.LightningPosition;
		ballList = BallRenderer.Instance.GetAllBallsOfType( ballType );
		hitList = new bool[ ballList.Length ];
		ballPos = new Vector3[ ballList.Length ];
		
		for( int i=0; i < hitList.Length; i++ )
		{
			hitList[ i ] = false;
			ballPos[ i ] = ballList[ i ].transform.position; 
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public float rate = 0.5f;
}
