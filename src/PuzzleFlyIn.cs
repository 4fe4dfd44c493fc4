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
		Vector3 delta  = Vector3.Cross( start - destination, Vector3.back );
		middle+= delta * Random.Range( -0.25f, 0.25f );
		
		// need control 1, near dest 
		// need control 2, near dest
		Vector3 [] left = { start, middle, destination, destination };
		left[0].z = -20.0f;
		left[1].z = -20.0f;
		left[2].z = -20.0f;
		left[3]	  =	left[2];	
	
		BuildSpline( left );
		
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
		float x1 = float.MaxValue;
		float x2 = float.MaxValue;
		float y1 = float.MaxValue;
		float y2 = float.MinValue;
		float z1 = float.MinValue;
		float z2 = float.MinValue;
		
		for( int i=0; i< objSpace.Length; i++)
		{
			x1 = Mathf.Min( objSpace[i].x, x1 );
			x2 = Mathf.Min( objSpace[i].y, x2 );
			y1 = Mathf.Min( objSpace[i].z, y1 );
			y2 = Mathf.Max( objSpace[i].x, y2 );
			z1 = Mathf.Max( objSpace[i].y, z1 );
			z2 = Mathf.Max( objSpace[i].z, z2 );
		}
		
		float halfX = ( y2 - x1 ) / 2;
		float halfY = ( z1 - x2 ) / 2;
		float halfZ = ( z2 - y1 ) / 2;
		
		for( int i=0; i < objSpace.Length; i++ )
		{
			objSpace[i].x -= x1;
			objSpace[i].y -= x2;
			objSpace[i].z -= y1;
			
			objSpace[i].x -= halfX;
			objSpace[i].y -= halfY;
			objSpace[i].z -= halfZ;
		}
		
		Vector3 worldPosition = new Vector3( x1 + halfX, halfY + x2, halfZ + y1 );
		worldPosition = transform.TransformPoint( worldPosition );
		gameObject.transform.position = worldPosition;
		
		mesh.vertices = objSpace;
		mesh.triangles = mesh.triangles;
		
		// only show it if it is done or will be done this level
		gameObject.SetActive( GameDB.Instance.IsPuzzlePieceDone( index ) || GameDB.Instance.WillPuzzlePieceBeDoneThisLevel( index ) );
		
		destination = transform.position;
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
		if( animateTime == null )
			return;
		
		if( animateTime.IsDone )
		{
			gameObject.transform.position = destination;
			gameObject.transform.localScale = baseScale;
			animateTime = null;
			return;
		}
		
		Vector3 gp = GetPoint( animateTime.T );
		gameObject.transform.position = gp;
		gameObject.transform.localScale = interpScale.GetValue( animateTime.T );
	}
}
