/*
 * Builds a strip mesh that waves like a flag and rebuilds it every frame, in the editor as well,
 * from time-based sine waves. Start creates the mesh and hands it to the MeshFilter. BuildMesh,
 * called from both Start and Update, keeps its vertex, UV and triangle arrays between calls and
 * reallocates them only when segments needs more room.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
/// <summary>
/// Flag.
/// </summary>
public class Flag : MonoBehaviour
{
	public float scaleX = 1f;
	public float scaleY = 0.75f;
	public float timeX = 1f;
	public float timeY = 1f;
	public bool perlin = false;
	public int segments = 10;
	
	
	Vector3[] v;
	Vector2[] u;
	int[] faces;
	
	Mesh m;
	
	void BuildMesh()
	{
		// Each segment adds a bottom and a top vertex and two triangles; for example, 10 segments
		// give 22 vertices and 60 indices.
		if(v == null || v.Length<(segments+1)*2) {
			v    = new Vector3[(segments+1)*2];
			u    = new Vector2[(segments+1)*2];
			faces= new int[segments*6];
			int vi=0;
			int ii=0;
			for(int i=0;i<segments;++i) {
				faces[vi  ]=ii+0;
				faces[vi+1]=ii+1;
				faces[vi+2]=ii+2;
				faces[vi+3]=ii+1;
				faces[vi+4]=ii+3;
				faces[vi+5]=ii+2;
				ii+=2;
				vi+=6;
			}
			
			v[0].x=0.0f;v[0].y=-0.5f;v[0].z=0.0f;u[0].x=0.0f;u[0].y=0.0f;
			v[1].x=0.0f;v[1].y= 0.5f;v[1].z=0.0f;u[1].x=0.0f;u[1].y=1.0f;
		}
		float d = 1.0f/segments;// segment width (1 unit with 100 segments gives 0.01 segment widths)
		int i2=2;
		for(int i=0;i<segments;++i,i2+=2) {
			
			float sb = (Time.timeSinceLevelLoad + i*d) * timeX;
			float bb = (Time.timeSinceLevelLoad + i*d) * timeY;
			
			Vector3 p = new Vector3( 
				1.0f, 
				Mathf.Sin( Mathf.PI * (bb) ) , 
				Mathf.Sin( Mathf.PI * (sb) )
				);
			p.y *= scaleY;
			p.z *= scaleX;
			
			// Normalizing and then scaling by d makes every step exactly d long, so the strip is
			// always one unit long whatever scaleX and scaleY are.
			p.Normalize();
			p = p * d;
			
			v[i2	] = v[i2-2] + p;
			v[i2+1	] = v[i2-1] + p;
			
			u[i2	].x = d*(i+1);u[i2  ].y=0;
			u[i2+1	].x = d*(i+1);u[i2+1].y=1;
		}
		
		m.vertices=v;
		m.uv=u;
		m.triangles=faces;
		m.RecalculateBounds();
		m.RecalculateNormals();
		
	}
	
	void Start()
	{
		m = new Mesh();
		GetComponent<MeshFilter>().mesh = m;
		BuildMesh();
	}
	
	void Update()
	{
		BuildMesh();
	}

}
