/*
 * Draws a ribbon along the interpolated points of a B-spline and animates it as a moving trail.
 * SetupMesh stores those points in knots and draws the whole line once. SendTrail restarts a run.
 * Each Update then moves the head fraction end forward, and later the tail fraction start, and
 * redraws only the knots between them. When the tail reaches the last point the run stops and the
 * next Update deactivates the object.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class BSplineTrailRender : SpriteRender
{
    public float                start; 
    public float                end;
    public bool                 running;

    public float                step   = 0.05f;
    public float                width  = 0.2f;
    public float                rate   = 1f;
    public float                length = 1f;
    public bool                 invert;
    public Vector3[]            knots;
    private BSplineMesh         spline;
    private MeshRenderer        meshRenderer;
    private Timers.LerpFloat    walkTimer;
    
    public void SetupMesh(BSpline spline)
    {
        knots = spline.GetInterpArray.Array;
        Setup(knots.Length + 2, false, false);
        Rect r = new Rect(0,0,1,1);
        ClearSprites();
        DrawLine(ref knots, 0, knots.Length, width, Vector3.back, ref r, Color.white, SpriteRender.EndCap.None);
    }
    
    public void SendTrail()
    {
        if(running)
            return;
        gameObject.SetActive(true);
        start   = 0f;
        end     = 0f;
        running = true;
    }
     
    void Start () 
    {
        running = false;
        gameObject.SetActive(false);
        walkTimer = new Timers.LerpFloat(0,1,rate);
    }
    
    void Update()
    {
        if(!running)
        {
            gameObject.SetActive(false);
            return;
        }
        
        // The head moves at rate per second, and the tail only starts to follow once end reaches
        // length; with rate 1 and length 1 the trail grows for about a second and then shrinks for
        // about another.
        float delta  = rate * Time.deltaTime;  
        end += delta;
        if(end  >= length)
        {
            start += delta;
            if(start >= 1f)
            {
                start   = 1f;
                running = false;
            }
        }
        // The fractions are turned into knot indices: with 100 knots, start 0.25 and end 0.8 give
        // 25 and 80. Clamp01 keeps an end that has grown past 1 from running beyond the array.
        Rect r = new Rect(0,0,1,1);
        ClearSprites();
        DrawLine(ref knots, 
                 (int)(Mathf.Clamp01(start) * knots.Length), 
                 (int)(Mathf.Clamp01(end) * knots.Length), 
                 width, Vector3.back, ref r, Color.white, SpriteRender.EndCap.Point);
    }
}
