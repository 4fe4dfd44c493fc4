/*
 * Places this object along the local-space line from startPos to endPos, using the linked scroll
 * area's T. For example, a T of 0.5 between (0,0,0) and (0,10,0) gives (0,5,0).
 */
using UnityEngine;


[AddComponentMenu("User Interfaces/Scroll Actor")]
public class ScrollActor : MonoBehaviour
{
	public Vector3 startPos = Vector3.zero;
	public Vector3 endPos = Vector3.zero;
	
	public ScrollArea scrollArea;
	
	void Start()
	{
		Utils.Assert(scrollArea != null, "There is no scroll area attached to " + gameObject.name );
		
        transform.localPosition = Vector3.Lerp( startPos, endPos, scrollArea.T );
	}
	
	void Update()
	{
		if( startPos != endPos )
			transform.localPosition = Vector3.Lerp( startPos, endPos, scrollArea.T );
	}
}
