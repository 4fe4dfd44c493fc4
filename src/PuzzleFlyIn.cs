/*
 * Flies a puzzle piece along a spline from the build effect location to its resting spot while a
 * scale curve pops it in. SetupAnimation recenters the mesh on its pivot, shows the piece only if
 * done or due this level, and sets the destination. BeginPuzzleAnimation reruns that setup, builds
 * the path and starts the timer; Update follows the timer, then snaps to the destination and
 * original scale.
 */
using UnityEngine;

public class PuzzleFlyIn : BSplineObject {
	
	public int index;
	public float interval = 2.0f;
	public Vector3 destination;
	
	Timers.Interval animateTime;
	InterpVector3Array interpScale;
	Vector3 baseScale;
	
	public void BeginPuzzleAnimation()
	{
		SetupAnimation();
		GetComponent<Renderer>().material.SetFloat( "_Multiplier",  0.0f );

		// make the seek location
		Vector3 start = EffectRenderer.Instance.BuildEffectLocation;
		Vector3 middle = Vector3.Lerp( start, destination, 0.5f );
		// A vector perpendicular to the flight line in the screen plane; a random share of up to a
		// quarter either way bends the path.
		Vector3 delta  = Vector3.Cross( start - destination, Vector3.back );
		middle+= delta * Random.Range( -0.25f, 0.25f );
		
		// need control 1, near dest 
		// need control 2, near dest
		Vector3 [] points = { start, middle, destination, destination };
		points[0].z = -20.0f;
		points[1].z = -20.0f;
		points[2].z = -20.0f;
		points[3]	  =	points[2];	
	
		BuildSpline( points );
		
		gameObject.SetActive( true );
		animateTime = new Timers.Interval( interval );
		animateTime.SetInterpolationStyle( Timers.InterpolationStyle.RampUp );
		animateTime.StartTimer();
		
		transform.position = EffectRenderer.Instance.BuildEffectLocation;
		
	}
	
	private void SetupAnimation()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		Mesh mesh = filter.mesh;
		
		
		// make an interpolated array
		// the idea is let the object centric here and work from the center
		// to the outside
		baseScale =  gameObject.transform.localScale;
		
		// Starts at zero so the piece grows from nothing, holds 10% larger, then ends at full
		// size; each key is then multiplied by the original scale.
		Vector3[] scaleMorph = { 
								Vector3.zero, 
								Vector3.one * 1.1f,
								Vector3.one * 1.1f,
								Vector3.one * 1.1f,
								Vector3.one * 1.1f,
								Vector3.one * 1.1f,
								Vector3.one * 1.1f,
								Vector3.one * 1.1f,
								Vector3.one * 1.1f,
								Vector3.one * 1.1f,
								Vector3.one * 1.1f,
								Vector3.one * 1.1f,
								Vector3.one * 1.1f,
								Vector3.one * 1.1f,
								Vector3.one,
								};
								
		for( int i = 0; i < scaleMorph.Length; i++ )
		{
			scaleMorph[ i ].x *= baseScale.x;
			scaleMorph[ i ].y *= baseScale.y;
			scaleMorph[ i ].z *= baseScale.z; 
		}
		
		interpScale = new InterpVector3Array( scaleMorph );
		
		// let's make the puzzle piece centric
		Vector3[] objSpace = mesh.vertices;
		float minX = float.MaxValue;
		float minY = float.MaxValue;
		float minZ = float.MaxValue;
		float maxX = float.MinValue;
		float maxY = float.MinValue;
		float maxZ = float.MinValue;
		
		for( int i=0; i< objSpace.Length; i++)
		{
			minX = Mathf.Min( objSpace[i].x, minX );
			minY = Mathf.Min( objSpace[i].y, minY );
			minZ = Mathf.Min( objSpace[i].z, minZ );
			maxX = Mathf.Max( objSpace[i].x, maxX );
			maxY = Mathf.Max( objSpace[i].y, maxY );
			maxZ = Mathf.Max( objSpace[i].z, maxZ );
		}
		
		float halfX = ( maxX - minX ) / 2;
		float halfY = ( maxY - minY ) / 2;
		float halfZ = ( maxZ - minZ ) / 2;
		
		// Shifting by min then half the extent centres the bounding box on the origin: x from 2 to
		// 6 gives min 2 and half 2, so 2..6 becomes -2..2.
		for( int i=0; i < objSpace.Length; i++ )
		{
			objSpace[i].x -= minX;
			objSpace[i].y -= minY;
			objSpace[i].z -= minZ;
			
			objSpace[i].x -= halfX;
			objSpace[i].y -= halfY;
			objSpace[i].z -= halfZ;
		}
		
		// The old centre in world space becomes the new position, so the piece stays put on
		// screen; a second call finds the box already centred.
		Vector3 worldPosition = new Vector3( minX + halfX, halfY + minY, halfZ + minZ );
		worldPosition = transform.TransformPoint( worldPosition );
		gameObject.transform.position = worldPosition;
		
		mesh.vertices = objSpace;
		mesh.triangles = mesh.triangles;
		
		// only show it if it is done or will be done this level
		gameObject.SetActive( GameDB.Instance.IsPuzzlePieceDone( index ) || GameDB.Instance.WillPuzzlePieceBeDoneThisLevel( index ) );
		
		destination = transform.position;
		// The final snap uses z -5, while the path points use z -20.
		destination.z = -5.0f;
	}
	
	// Use this for initialization
	void Start () 
	{
		SetupAnimation();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Null until BeginPuzzleAnimation, and cleared when done so the final snap happens once.
		if( animateTime == null )
			return;
		
		if( animateTime.IsDone )
		{
			gameObject.transform.position = destination;
			gameObject.transform.localScale = baseScale;
			animateTime = null;
			return;
		}
		
		gameObject.transform.position = GetPoint( animateTime.T );
		gameObject.transform.localScale = interpScale.GetValue( animateTime.T );
	}
}
