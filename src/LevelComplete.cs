/*
 * Text modifier for CCText whose Modify reads the vertices and changes nothing.
 */
using UnityEngine;

public class LevelComplete : CCTextModifier
{
	public override void Modify( CCText text )
	{
		Vector3[] vertices = text.vertices;		
	}

}
