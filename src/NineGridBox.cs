/*
 * Builds a nine-slice box as nine quads centred on the origin, using SpriteRender's Setup,
 * ClearSprites, AddSprite and FinalizeSprite. Corners keep a fixed size (borderSizeX and
 * borderSizeY in local units) while the edges and centre stretch to fill width and height. Texture
 * cells are cut at borderSizeU and borderSizeV from each side. Because the component runs in edit
 * mode and Update calls BuildBox every frame, BuildBox compares the fields with cached last values
 * and rebuilds only when one differs.
 */
using UnityEngine;

[AddComponentMenu("User Interfaces/Nine Grid Box")]
[ExecuteInEditMode]
public class NineGridBox : SpriteRender
{
    public float borderSizeX = 0.1f;
    public float borderSizeY = 0.1f;
    public float borderSizeU = 0.1f;
    public float borderSizeV = 0.1f;
    public float width = 1f;
    public float height = 1f;
    public float padU;
    public float padV;
    /// <summary>
    /// Cached values start at MaxValue, so the first BuildBox never matches them and always builds.
    /// </summary>
    private float lastW = float.MaxValue;
    private float lastH = float.MaxValue;
    private float lastBX = float.MaxValue;
    private float lastBY = float.MaxValue;
    private float lastBU = float.MaxValue;
    private float lastBV = float.MaxValue;
    private float lastPadU = float.MaxValue;
    private float lastPadV = float.MaxValue;
    private bool isSetup;

    public void RefreshBox()
    {
        // Any cached width other than the current one fails the equality check and forces a full
        // rebuild even if nothing else changed.
        lastW = float.MinValue;
        BuildBox();
    }

    private void BuildBox()
    {
        if (lastW == width
            && lastH == height
            && lastBX == borderSizeX
            && lastBY == borderSizeY
            && lastBV == borderSizeV
            && lastBU == borderSizeU
            && lastPadU == padU
            && lastPadV == padV
        )
        {
            return;
        }

        // Make sure our sprite exists
        if (!isSetup)
        {
            // Done once, guarded by isSetup, before the first ClearSprites.
            Setup(10, false, false);
            isSetup = true;
        }

        // Set up data
        lastW = width;
        lastH = height;
        lastBX = borderSizeX;
        lastBY = borderSizeY;
        lastPadU = padU;
        lastPadV = padV;
        lastBU = borderSizeU;
        lastBV = borderSizeV;

        float halfW = width / 2f;
        float halfH = height / 2f;
        Rect[] uvs = new Rect[9];

        // With borderSizeU and borderSizeV at 0.1, the left column covers U 0 to 0.1, the centre
        // 0.1 to 0.9 and the right 0.9 to 1, and rows split V the same way.
        uvs[((int)eBox9.TopLeft)] = new Rect(
            0f,
            1 - borderSizeV,
            borderSizeU,
            1f
        );

        uvs[((int)eBox9.TopCenter)] = new Rect(
            borderSizeU,
            1 - borderSizeV,
            1 - borderSizeU,
            1f
        );

        uvs[((int)eBox9.TopRight)] = new Rect(
            1 - borderSizeU,
            1 - borderSizeV,
            1f,
            1f
        );

        uvs[((int)eBox9.MiddleLeft)] = new Rect(
            0,
            borderSizeV,
            borderSizeU,
            1 - borderSizeV
        );

        uvs[((int)eBox9.MiddleCenter)] = new Rect(
            borderSizeU,
            borderSizeV,
            1 - borderSizeU,
            1f - borderSizeV
        );

        uvs[((int)eBox9.MiddleRight)] = new Rect(
            1 - borderSizeU,
            borderSizeV,
            1f,
            1 - borderSizeV
        );

        uvs[((int)eBox9.BottomLeft)] = new Rect(
            0f,
            0f,
            borderSizeU,
            borderSizeV
        );

        uvs[((int)eBox9.BottomCenter)] = new Rect(
            borderSizeU,
            0,
            1 - borderSizeU,
            borderSizeV
        );

        uvs[((int)eBox9.BottomRight)] = new Rect(
            1f - borderSizeU,
            0,
            1f,
            borderSizeV
        );

        // Clear resources
        ClearSprites();

        //top left
        //top center
        //top right
        AddSprite(-halfW, halfH - borderSizeY, -halfW + borderSizeX, halfH, 0f, ref uvs[((int)eBox9.TopLeft)]);
        // With width 1 and borderSizeX 0.1, halfW is 0.5, so the columns run -0.5 to -0.4, -0.4 to
        // 0.4 and 0.4 to 0.5. Only the centre column stretches with width.
        AddSprite(-halfW + borderSizeX, halfH - borderSizeY, halfW - borderSizeX, halfH, 0f, ref uvs[((int)eBox9.TopCenter)]);
        AddSprite(halfW - borderSizeX, halfH - borderSizeY, halfW, halfH, 0f, ref uvs[((int)eBox9.TopRight)]);

        //middle left
        //middle center
        //middle right
        AddSprite(-halfW, -halfH + borderSizeY, -halfW + borderSizeX, halfH - borderSizeY, 0f, ref uvs[((int)eBox9.MiddleLeft)]);
        AddSprite(-halfW + borderSizeX, -halfH + borderSizeY, halfW - borderSizeX, halfH - borderSizeY, 0f, ref uvs[((int)eBox9.MiddleCenter)]);
        AddSprite(halfW - borderSizeX, -halfH + borderSizeY, halfW, halfH - borderSizeY, 0f, ref uvs[((int)eBox9.MiddleRight)]);

        //bottom left
        //bottom center
        //bottom right
        AddSprite(-halfW, -halfH, -halfW + borderSizeX, -halfH + borderSizeY, 0f, ref uvs[((int)eBox9.BottomLeft)]);
        AddSprite(-halfW + borderSizeX, -halfH, halfW - borderSizeX, -halfH + borderSizeY, 0f, ref uvs[((int)eBox9.BottomCenter)]);
        AddSprite(halfW - borderSizeX, -halfH, halfW, -halfH + borderSizeY, 0f, ref uvs[((int)eBox9.BottomRight)]);

        // Send data to mesh
        FinalizeSprite();
    }

    public float Width
    {
        get
        {
            return width;
        }

        set
        {
            width = value;
            // Invalidating the cache forces a rebuild even when the new value equals the old one.
            lastW = float.MaxValue;
            BuildBox();
        }
    }

    public float Height
    {
        get
        {
            return height;
        }

        set
        {
            height = value;
            lastH = float.MaxValue;
            BuildBox();
        }
    }

    /// <summary>
    /// One value b sets both borderSizeX and borderSizeY, while the UV borders keep their current
    /// values.
    /// </summary>
    public void CreateBox(float w, float h, float b)
    {
        // Set up data
        lastW = float.MaxValue;
        lastH = float.MaxValue;
        width = w;
        height = h;
        borderSizeX = b;
        borderSizeY = b;
        BuildBox();
    }


    private void Start()
    {
        BuildBox();
    }

    private void Update()
    {
        // Cheap on most frames, because BuildBox returns early unless a field changed since the
        // last build.
        BuildBox();
    }
}
