/*
 * Stands in for one quad sprite that a SpriteRender draws. At Start it copies its material's
 * texture offset and scale into a UV rect and registers itself with the SpriteRender. At play time
 * it then hides its own mesh renderer, and DrawSprite adds a unit quad with that rect and this
 * object's local transform. In the editor outside play mode, or with no SpriteRender set, it shows
 * a shared placeholder quad through its MeshFilter and any MeshCollider instead.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class SpriteProxy : MonoBehaviour
{
    public SpriteRender spriteRenderer;
    public int sortOrder;
    private Rect uv;
    /// <summary>
    /// Static, so one placeholder mesh is built on first need and shared by every instance.
    /// </summary>
    static private Mesh mesh;
    private MeshFilter filter;
    private MeshCollider mCollider;

    public void DrawSprite()
    {
        // The transform from TransformObject is overwritten with this object's local position,
        // rotation and scale before it is passed to AddSprite.
        Transform t = TransformObject.GetTransform();
        t.position = gameObject.transform.localPosition;
        t.rotation = gameObject.transform.localRotation;
        t.localScale = gameObject.transform.localScale;

        // Corners -0.5 to 0.5 match the placeholder quad, a unit square centred on the origin.
        spriteRenderer.AddSprite(-0.5f, -0.5f, 0.5f, 0.5f, 0f, ref uv, Color.white, t);
    }

    private void Start()
    {
        uv = new Rect(0f, 0f, 1f, 1f);

        // Rect fields are x, y, width, height, so offset (0.5, 0) with scale (0.5, 1) selects the
        // right half of the texture.
        uv.Set(
            gameObject.GetComponent<Renderer>().sharedMaterial.mainTextureOffset.x,
            gameObject.GetComponent<Renderer>().sharedMaterial.mainTextureOffset.y,
            gameObject.GetComponent<Renderer>().sharedMaterial.mainTextureScale.x,
            gameObject.GetComponent<Renderer>().sharedMaterial.mainTextureScale.y
        );

        if (spriteRenderer != null)
        {
            spriteRenderer.AddSpriteProxy(this);
        }

        // Handle editor preview, but only if not playing
        if (spriteRenderer == null || (Application.isEditor && !Application.isPlaying))
        {
            SetupPlaceholderSprite();
        }

        // Turn off mesh renderer
        if (spriteRenderer != null)
        {
            // The renderer is hidden only in a build or in play mode, so the editor keeps showing
            // the placeholder.
            if (!Application.isEditor || Application.isPlaying)
            {
                if (gameObject.GetComponent<Renderer>() != null)
                {
                    gameObject.GetComponent<Renderer>().enabled = false;
                }
            }
        }
    }

    private void Update()
    {
        if (spriteRenderer == null || (Application.isEditor && !Application.isPlaying))
        {
            SetupPlaceholderSprite();
        }

        // Static objects, or ones without a Renderer, are deactivated during play; in the editor
        // Update just returns.
        if (gameObject.isStatic || GetComponent<Renderer>() == null)
        {
            if (Application.isPlaying)
            {
                gameObject.SetActive(false);
            }

            return;
        }
    }

    private void SetupPlaceholderSprite()
    {
        // Make mesh
        if (mesh == null)
        {
            mesh = new Mesh();

            // Set up vertices (geometry)
            Vector3[] vertices = new Vector3[4]
            {
                new Vector3(-0.5f,  -0.5f,  0f),
                new Vector3(0.5f,  -0.5f,  0f),
                new Vector3(-0.5f,  0.5f,  0f),
                new Vector3(0.5f,  0.5f,  0f)
            };

            // Set up resources (textures)
            Vector2[] uv = new Vector2[4]
            {
                new Vector2(0f, 0f),
                new Vector2(1f, 0f),
                new Vector2(0f, 1f),
                new Vector2(1f, 1f)
            };

            // Set up triangles (index to vertices, uvs)
            int[] triangles = new int[6]
            {
                1,
                0,
                2,
                3,
                1,
                2
            };

            // Set up normals
            Vector3[] normals = new Vector3[4]
            {
                Vector3.forward,
                Vector3.forward,
                Vector3.forward,
                Vector3.forward
            };

            mesh.vertices = vertices;
            mesh.normals = normals;
            mesh.uv = uv;
            // Indices 1-0-2 and 3-1-2 form two triangles covering the quad.
            mesh.triangles = triangles;
            // Bounds are recalculated after the vertices are set.
            mesh.RecalculateBounds();
        }

        if (filter == null)
        {
            filter = GetComponent<MeshFilter>();
        }

        if (mCollider == null)
        {
            mCollider = GetComponent<MeshCollider>();
        }

        if (filter != null)
        {
            filter.sharedMesh = mesh;
        }

        // A MeshCollider is optional; when present it gets the same quad so picking matches the
        // preview.
        if (mCollider != null)
        {
            mCollider.sharedMesh = mesh;
        }
    }
}
