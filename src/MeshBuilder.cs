/*
 * A base type whose mesh property returns null unless a subclass overrides it.
 */
using UnityEngine;

public class MeshBuilder {
	public virtual Mesh GetMesh { get { return null; } }
} // class MeshBuilder
