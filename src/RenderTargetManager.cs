/*
 * Keeps one cached square RenderTexture per RenderTargetType and hands it out through a static
 * Instance. CreateRenderTarget reuses a cached texture when its size still matches, and otherwise
 * releases it and builds a new one. Losing application focus frees every cached texture, so
 * callers must call CreateRenderTarget again afterwards.
 */
using UnityEngine;
using System;

public class RenderTargetManager : MonoBehaviour
{	
    public enum RenderTargetType
    {
        Fullscreen,
        Store,
        Sideboard,
        HalfScreen,
        QuarterScreen,
    };
    
    /// <summary>
    /// Indexed by the RenderTargetType value; its five slots match the enum's five members.
    /// </summary>
    public RenderTexture[] rtTextures = new RenderTexture[5];
    
    public virtual Vector2 RenderTargetSize( RenderTargetType rt )
    {
        // Every type gets 256x256 unless a subclass overrides this.
        return new Vector2( 256, 256 );
    }
    
    public virtual RenderTexture CreateRenderTarget( RenderTargetType rtType )
    {
        int rt = (int)rtType;
        Vector2 rect = RenderTargetSize( rtType );
        
        // Sizes round up to powers of two and become square on the larger side: (300, 200) becomes
        // 512 and 256, then 512x512.
        rect.x = Mathf.NextPowerOfTwo((int)rect.x);
        rect.y = Mathf.NextPowerOfTwo((int)rect.y);
        rect.x = Mathf.Max(rect.x, rect.y );
        rect.y = rect.x;
        
        // Only width is compared, which suffices because every texture made here is square.
        if ( rtTextures[rt] != null && rtTextures[rt].width == (int)rect.x )
            return rtTextures[rt];
        
        if ( rtTextures[rt] != null )
        {
            rtTextures[rt].Release();
            Destroy( rtTextures[rt] );
        }
        
        rtTextures[rt] = new RenderTexture((int)rect.x, (int)rect.y, 32, RenderTextureFormat.ARGB32);
        
        if ( rtTextures[rt] != null )
        {
            rtTextures[rt].Create();
        }
        
        // Returns null when the texture could not be created on the GPU.
        if ( rtTextures[rt].IsCreated() )
            return rtTextures[rt];

        return null;
    }

    private static RenderTargetManager s_mgr = null;
	
	public static RenderTargetManager Instance
	{
		get{ return s_mgr; }
	}

    // Use this for initialization
    void Awake()
    {
        Utils.Log( "RenderTargetManager.Awake()" );
        
        if ( s_mgr != null )
        {
            // A later instance destroys only its own component, so the first Awake instance stays
            // the singleton.
            UnityEngine.Object.DestroyObject( this );
            return;
        }
        
        s_mgr = this;
    }
    
    void OnApplicationFocus(bool focus)
    {
        if ( !focus )
        {
            for ( int i = 0; i < rtTextures.Length; ++i )
            {
                if ( rtTextures[i] != null )
                {
                    // Any exception from releasing or destroying is ignored, and the slot is still
                    // cleared.
                    try
                    {
                        rtTextures[i].Release();
                        Destroy( rtTextures[i] );
                    }
                    catch
                    {
                    }
                    rtTextures[i] = null;
                }
            }
        }
    }
}
