using UnityEngine;




/// <summary>
/// An object used internally as a matrix handler, do not use. You should need to use this object ever.
/// </summary>
public class TransformObject
{
	private static GameObject go;

	public static Transform GetTransform () {
		if (go == null) {
			go = new GameObject ();
			go.name = "Transform Object";
			go.SetActive(false );
		}
		return go.transform;
	}

	public static void ResetTransform () {
		Transform trans = GetTransform ();
		trans.position = Vector3.zero;
		trans.rotation = Quaternion.identity;
		trans.localScale = Vector3.one;
	}
}
