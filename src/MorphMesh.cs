/*
 * Morphs a mesh between two shapes by blending every vertex linearly between meshA and meshB,
 * which must have equal vertex counts, with index i in each treated as the same vertex. Start
 * builds a new mesh from meshA's triangles, UVs and bone weights and assigns it to the MeshFilter.
 * Each MorphManual call then writes blended positions into that mesh. Update drives it from a
 * timer set by MorphAutomatic, or from debugT when debugMorph is on.
 */
using UnityEngine;

public class MorphMesh : MonoBehaviour
{
    public Mesh meshA;
    public Mesh meshB;

    public float debugT;
    public bool debugMorph;

    int[] triangleList = null;
    Vector3[] meshAVertices = null;
    Vector3[] meshBVertices = null;
    Vector3[] morphVertices = null;
    Mesh morphMesh = null;
    /// <summary>
    /// Set only at the end of a Start that found both meshes; until then MorphManual returns at
    /// once, so calls made before Start or with a missing mesh change nothing.
    /// </summary>
    bool isOkToMorph;
    Timers.Interval timer;

    /// <summary>
    /// Called first in Start, so an override can assign meshA and meshB before they are checked.
    /// </summary>
    public virtual void InitializeMeshes()
    {

    }

    void Start()
    {
        InitializeMeshes();

        Utils.Assert(meshA != null, "Mesh A is expected to not be null");
        Utils.Assert(meshB != null, "Mesh B is expected to not be null");

        if (meshA == null || meshB == null)
        {
            return;
        }

        triangleList = meshA.triangles;
        meshAVertices = meshA.vertices;
        meshBVertices = meshB.vertices;
        Utils.Assert(meshAVertices.Length == meshBVertices.Length, "Mesh A and mesh B don't contain the same number of vertices");
        // One buffer is reused by every MorphManual call, so morphing allocates no new vertex
        // array per frame.
        morphVertices = new Vector3[meshAVertices.Length];
        morphMesh = new Mesh();
        morphMesh.vertices = meshAVertices;
        morphMesh.uv = meshA.uv;
        morphMesh.uv2 = meshA.uv2;
        morphMesh.boneWeights = meshA.boneWeights;
        morphMesh.triangles = triangleList;
        morphMesh.RecalculateBounds();
        morphMesh.RecalculateNormals();

        Utils.Assert(GetComponent<MeshFilter>() != null, "How do you expect to render a morph without a mesh filter?");
        if (GetComponent<MeshFilter>())
        {
            GetComponent<MeshFilter>().mesh = morphMesh;
        }

        isOkToMorph = true;
    }

    /// <summary>
    /// Vector3.Lerp clamps t to 0..1. With forward set, t=0.25 puts each vertex a quarter of the
    /// way from A to B. Without it, the same t starts from B, giving three quarters of the way from
    /// A.
    /// </summary>
    public void MorphManual(float t, bool forward)
    {
        if (!isOkToMorph)
        {
            return;
        }

        int numVertices = meshAVertices.Length;

        if (forward)
        {
            for (int i = 0; i < numVertices; ++i)
            {
                morphVertices[i] = Vector3.Lerp(meshAVertices[i], meshBVertices[i], t);
            }
        }
        else
        {
            for (int i = 0; i < numVertices; ++i)
            {
                morphVertices[i] = Vector3.Lerp(meshBVertices[i], meshAVertices[i], t);
            }
        }

        morphMesh.vertices = morphVertices;
        // To get lighting or bounds to update (after changing 
        // vertices) we must recalculate them.
        morphMesh.triangles = triangleList;
        morphMesh.RecalculateNormals();
        morphMesh.RecalculateBounds();
    }

    public void MorphAutomatic(Timers.Interval timer)
    {
        this.timer = timer;
    }

    public void StopMorphing()
    {
        this.timer = null;
    }

    void Update()
    {
        if (timer != null)
        {
            // The timer's T becomes the blend fraction, always from A toward B. A looping timer is
            // kept after IsDone, and only StopMorphing clears it.
            MorphManual(timer.T, true);

            if (timer.IsDone == true && timer.IsLooping == false)
            {
                timer = null;
            }
        }

        if (debugMorph)
        {
            // The clamped value is written back so the inspector field stays in 0..1. This runs
            // after the timer step, so when both are active the debug blend is what remains for
            // the frame.
            debugT = Mathf.Clamp01(debugT);

            MorphManual(debugT, true);
        }
    }
}
