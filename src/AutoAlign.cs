using UnityEngine;
using System;

/** Automatically distributes objects within a parent object into rows and columns. */
[ExecuteInEditMode]
public class AutoAlign : MonoBehaviour
{
    /** The method used distributing the objects, see AutoAlign.Alignment. */
    public Alignment align;
    /** The way the distribution is performed, see AutoAlign.Spacing. */
    public Spacing space = Spacing.FixedSpacing;
    /** The horizontal anchor kind, see AutoAlign.HAnchor. */
    public HAnchor horizontalAnchor = HAnchor.Center;
    /** The vertical anchor kind, see AutoAlign.VAnchor. */
    public VAnchor verticalAnchor = VAnchor.Center;
    /** The children will not be narrower than minWidth. */
    public float minWidth=0f;
    /** The children will not be smaller than minHeight. */
    public float minHeight=0f;
    /** The width of the box drawn around the align object in the editor. */
    public float width=1f;
    /** Horizontal spacing value to use if a fixed spacing is used. */
    public float spaceX=0.5f;
    /// <summary>
    /// Vertical spacing value to use if a fixed spacing is used.
    /// </summary>
    public float spaceY=0.5f;
    /** The height of the box drawn around the align object in the editor. */
    public float height=1f;
    /// <summary>
    /// Added to the z of the anchor position for every placed object.
    /// </summary>
    public float zOffset=-0.1f;
    /** The number of items in each row of a box alignment. */
    public int numItemsWide=3;
    /** The game objects to be aligned. */
    public GameObject[] gameObjects;
    /// <summary>
    /// The non-null, self-active entries of gameObjects that have a Renderer, in their original
    /// order.
    /// </summary>
    public GameObject[] activeObjects;
    public Bounds[] objectBounds;
    /** The box calculated to contain the bounds of the aligned objects. */
    public Bounds layoutBounds = new Bounds(Vector3.zero, Vector2.zero);
    /** The box calculated to contain the bounds of the aligned and rendered objects. */
    public Bounds renderBounds = new Bounds(Vector3.zero, Vector2.zero);
    /** The world position of the panel. */
    public Vector3 WorldPosition;

    /** The layout bounds i.e. a box that contains the center box positions of the aligned objects. */
    public Bounds LayoutBounds { get { return layoutBounds; } }
    /** The game object that will be aligned. */
    public GameObject AlignmentObject { get { return alignObject; } set { alignObject = value; } }
    /** The rendering bounds i.e. a box that contains the positions of the aligned objects. */
    public Bounds RenderBounds { get { return renderBounds; } }

    /** The object to align other objects to. */
    public GameObject alignObject;
    /** If true parent objects will be aligned rather than using the bounds of sub objects. */
    public bool parentObjectOnly = false;
    /** If true the objects are realigned every frame. */
    public bool forceRefresh=false;
    /// <summary>
    /// Invoked at the end of every AlignItems call with this component.
    /// </summary>
    public System.Action<AutoAlign> alignCompleteCallback;
    /// <summary>
    /// Last display style seen; a change triggers a realign in Update.
    /// </summary>
    ScreenManager.DisplayStyle currentDisplay = ScreenManager.DisplayStyle.None;

    void BuildActiveObjectList()
    {
        // Always cleared first, so the arrays are rebuilt on every call.
        activeObjects = null;

        if (gameObjects == null)
            return;

        // work out count of active objects with a renderer
        int i,c=0;

        for(i=0;i<gameObjects.Length;++i)
        {
            if (gameObjects[i]==null)
                continue;

            if (gameObjects[i].activeSelf==false)
                continue;

            Renderer r =gameObjects[i].GetComponent<Renderer>();
            if (r==null)
                continue;
        
            ++c;
        }

        // reconstruct the list if required
        if (activeObjects!=null && activeObjects.Length==c)
            return;

        // objectBounds is sized to match activeObjects.
        activeObjects=new GameObject[c];
        objectBounds = new Bounds[c];
        c=0;

        for(i=0;i<gameObjects.Length;++i)
        {
            if (gameObjects[i]==null)
                continue;

            if (gameObjects[i].activeSelf==false)
                continue;

            Renderer r =gameObjects[i].GetComponent<Renderer>();
            if (r==null)
                continue;
            
            activeObjects[c] = gameObjects[i];
            ++c;
        }
    }

    Bounds GetObjectSize(GameObject obj, bool children)
    {
        Bounds rc;

        // If CompareTag throws, the catch path measures the renderer without the NoAlign check.
        try
        {
            if (obj.GetComponent<Renderer>()!=null && obj.CompareTag("NoAlign")!=true)
                rc = obj.GetComponent<Renderer>().bounds;
            else
                rc = new Bounds(obj.transform.position, Vector3.zero);
        }
        catch
        {
            if (obj.GetComponent<Renderer>()!=null)
                rc = obj.GetComponent<Renderer>().bounds;
            else
                rc = new Bounds(obj.transform.position, Vector3.zero);
        }

        if (children) for(int i = 0; i < obj.transform.childCount; i++)
        {
            Bounds b = GetObjectSize( obj.transform.GetChild(i).gameObject, children);
            rc.Encapsulate(b);
        }

        // If either dimension is below its minimum, a minWidth by minHeight box centred on the
        // object's position is merged in. A 0.2-wide renderer with minWidth 1 therefore reports at
        // least 1 wide.
        if (rc.size.x < minWidth || rc.size.y < minHeight)
        {
            Bounds b = new Bounds(obj.transform.position, new Vector3(minWidth, minHeight, 0));
            rc.Encapsulate(b);
        }

        return rc;
    }

    /// <summary>
    /// Runs in two passes. With placeObjects false it only measures from pos and returns the layout
    /// size. With it true it also moves each object. offset starts at float.MinValue so the Max
    /// calls in the vertical modes take the largest pivot-to-edge distance. In the horizontal and
    /// box modes it comes only from the first object.
    /// </summary>
    Vector3 LayoutObjects(Vector3 pos, Vector3 extents, bool placeObjects, ref Vector3 offset)
    {
        float x = pos.x;
        float y = pos.y;
        Vector3 rc = Vector3.zero;
        int i=0, j;
        float h = 0;

        offset.x = float.MinValue;
        offset.y = float.MinValue;

        for(j = 0; j < activeObjects.Length; j++)
        {
            Vector3 ObjPos = activeObjects[j].transform.position;
            Bounds bounds = GetObjectSize(activeObjects[j], !parentObjectOnly);
            // Vertical modes advance by half an item before placing it and by half after. Heights
            // 2 and 4 with spaceY 0.5 (VerticalDown) place centres at 0 and -3.5, and rc.y ends at
            // 5.5.
            if (j>0)
            {
                if (align == Alignment.VerticalDown)
                    y -= bounds.extents.y;

                if (align == Alignment.VerticalUp)
                    y += bounds.extents.y;
            }

            // horizontal alignment/justification
            if (placeObjects)
            {
                float xDifference = 0.0f;

                if ((align == Alignment.VerticalDown) || (align == Alignment.VerticalUp))
                {
                    switch(horizontalAnchor)
                    {
                        case HAnchor.Center:
                            // Puts the bounds centre at x rather than the pivot.
                            xDifference = ObjPos.x - bounds.center.x;
                            break;
                        case HAnchor.Left:
                            // Puts the left edge at x minus half the measured width passed in as
                            // extents. AlignItems does not shift screenPos.x for Left.
                            float leftEdge = bounds.center.x - bounds.size.x / 2.0f;
                            float dif = ObjPos.x-leftEdge;
                            xDifference = dif - extents.x/2.0f;
                            break;
                        case HAnchor.Right:
                            // Puts the right edge of the bounds at x.
                            xDifference = ObjPos.x - bounds.center.x - bounds.size.x / 2.0f;
                            break;
                    }
                }

                activeObjects[j].transform.position = new Vector3(x + xDifference, y, pos.z + zOffset);
            }

            if (align == Alignment.Horizontal || align == Alignment.BoxUp || align == Alignment.BoxDown)
            {
                if (j == 0)
                {
                    // Distance from the first object's pivot to its left edge, and to its bottom
                    // or top edge. AlignItems adds it so the first object's edge, not its pivot,
                    // lands on the anchor.
                    offset.x = ObjPos.x - bounds.min.x;
                    if (align == Alignment.BoxUp)
                        offset.y = ObjPos.y - bounds.min.y;
                    else
                        offset.y = bounds.min.y - ObjPos.y;
                }

                // rc.x records x before spacing is added. Widths 1, 2, 1 with spaceX 0.5 give x =
                // 1, 3.5, 5, so the measured width is 5.
                x += bounds.size.x;
                i++;
                // h is never reset between rows, so each row step uses the tallest item seen so
                // far, not the tallest item in that row.
                h = Mathf.Max(h, bounds.size.y);
                if (align == Alignment.Horizontal)
                    rc.y = h;
                rc.x = Mathf.Max(rc.x, x);

                if (space == Spacing.FixedSpacing)
                    x += spaceX;

                if (align == Alignment.BoxDown && i >= numItemsWide)
                {
                    i = 0;
                    x = pos.x;
                    y -= h;

                    // Downward rows make y negative, so the height is taken as its magnitude.
                    rc.y = Mathf.Max(rc.y, Mathf.Abs(y));

                    if (space == Spacing.FixedSpacing)
                        y -= spaceY;

                    if (space == Spacing.Absolute)
                    {
                        y += h;
                        y -= bounds.size.y;
                    }
                }

                if (align == Alignment.BoxUp && i >= numItemsWide)
                {
                    i = 0;
                    x = pos.x;
                    y += h;

                    rc.y = Mathf.Max(rc.y, y);

                    if (space == Spacing.FixedSpacing)
                        y += spaceY;

                    if (space == Spacing.Absolute)
                        y -= h;

                    if (space == Spacing.Absolute)
                        y += bounds.size.y;
                }
            }

            if (align == Alignment.VerticalUp)
            {
                y += bounds.extents.y;

                rc.y = Mathf.Max(rc.y, y);
                rc.x = Mathf.Max(rc.x, bounds.size.x);
                offset.x = Mathf.Max(offset.x, ObjPos.x - bounds.min.x);
                offset.y = Mathf.Max(offset.y, ObjPos.y - bounds.min.y);

                if (space == Spacing.FixedSpacing)
                    y += spaceY;

                if (space == Spacing.Absolute)
                    y += bounds.extents.y;
            }

            if (align == Alignment.VerticalDown)
            {
                y -= bounds.extents.y;

                rc.y = Mathf.Max(rc.y, Mathf.Abs(y));
                rc.x = Mathf.Max(rc.x, bounds.size.x);
                offset.x = Mathf.Max(offset.x, ObjPos.x - bounds.min.x);
                offset.y = Mathf.Max(offset.y, bounds.min.y - ObjPos.y);

                if (space == Spacing.FixedSpacing)
                    y -= spaceY;

                if (space == Spacing.Absolute)
                    y -= bounds.extents.y;
            }
        }

        return rc;
    }
 
/** Needs to be called if you add or remove elements from the list (use AddObject to make this easier) */
    public void AlignItems()
    {
        // Without a list there is nothing to lay out, and the callback is not raised.
        if (gameObjects == null)
            return;

        if (alignObject == null)
            alignObject = gameObject;

        BuildActiveObjectList();

        Vector3 offset=Vector3.zero;
        // Measuring pass at the origin; nothing moves yet.
        Vector3 size = LayoutObjects(Vector3.zero, Vector3.zero, false, ref offset);   

        Vector3 screenPos = alignObject.transform.position;

        if (horizontalAnchor == HAnchor.Center)
            screenPos.x -= size.x / 2.0f;
        if (horizontalAnchor == HAnchor.Right)
        {
            if (align == Alignment.VerticalUp || align == Alignment.VerticalDown)
                screenPos.x -= size.x / 2.0f;
            else
                screenPos.x -= size.x;
        }

        if (verticalAnchor == VAnchor.Bottom)
        {
            // Upward layouts already grow up from the anchor, so a bottom anchor needs no vertical
            // shift.
            if (align == Alignment.BoxUp || align == Alignment.VerticalUp)
            {
            }
            else 
                screenPos.y += size.y;
        }

        if (verticalAnchor == VAnchor.Center)
        {
            if (align == Alignment.BoxUp || align == Alignment.VerticalUp)
                screenPos.y -= size.y / 2.0f;
            else 
                screenPos.y += size.y / 2.0f;
        }

        if (verticalAnchor == VAnchor.Top)
        {
            if (align == Alignment.BoxUp || align == Alignment.VerticalUp) 
                screenPos.y -= size.y;
        }

        // Moves from the anchor point to where the first pivot must go so that bounds edges line
        // up.
        screenPos += offset;

        // Placing pass. The measured size is passed as extents for the Left anchor, and the z of
        // every placed object becomes the align object's z plus zOffset.
        size=LayoutObjects(screenPos, size, true, ref offset);    

        // now run through all the objects to find the render bounds
        renderBounds = new Bounds(alignObject.transform.position, Vector3.zero);

        foreach (GameObject obj in activeObjects)
        {
            Bounds b = GetObjectSize(obj, !parentObjectOnly);
            renderBounds.Encapsulate(b);
        }

        // Both properties report the same box after alignment.
        layoutBounds = renderBounds;

        if(alignCompleteCallback!=null)
        {
            alignCompleteCallback(this);
        }
    }

    /** Will automatically align the child objects of the object the script is on. */
    public void AlignChildren()
    {
        // Replaces the list with the align object's current children in hierarchy order.
        gameObjects = new GameObject[alignObject.transform.childCount];

        for(int i = 0; i < alignObject.transform.childCount; i++)
        {
            gameObjects[i] = alignObject.transform.GetChild(i).gameObject;
        }

        AlignItems();
        // If the object was inactive, activating it runs OnEnable, which aligns again.
        gameObject.SetActive(true);
    }

    /** Will automatically align the specified list of objects. */
    public void AlignDyanmicObjects(ref GameObject[] objList)
    {
        // Null entries are dropped, so gameObjects holds only the non-null objects in their
        // original order.
        int cnt = 0;
        // get the count of non-null objects
        for(int i = 0; i < objList.Length; i++)
        {
            if (objList[i] != null)
                ++cnt;
        }

        gameObjects = new GameObject[cnt];

        // populate the list with non-null objects
        // remember to refresh AutoAlign objects as required.
        int j=0;
        for(int i = 0; i < objList.Length; i++)
        {
            if (objList[i] != null)
            {
                // The box is refreshed before the layout pass measures it.
                NineGridBox ngb=objList[i].GetComponent<NineGridBox>();
                if (ngb!=null)
                    ngb.RefreshBox();

                gameObjects[j++]=objList[i];
            }
        }
        
        AlignItems();
        gameObject.SetActive(true);
    }

    /** Removes all game objects from gameObjects. */
    public void StopDynamicAlignment()
    {
        // Clearing both lists makes AlignItems return early until objects are added again.
        gameObjects = null;
        activeObjects=null;
    }

    /** Adds game objects to the gameObjects field. */
    public void AddObject(GameObject newObj)
    {
        // Builds a copy one longer with newObj last. It does not realign, so AlignItems must still
        // be called.
        int size = 1;

        if (gameObjects != null)
        {
            size = gameObjects.Length+1;
        }

        GameObject[] objs = new GameObject[size];

        if (gameObjects != null)
        {
            for(int i = 0; i < gameObjects.Length; i++)
            {
                objs[i] = gameObjects[i];
            }
        }

        objs[objs.Length-1] = newObj;
        gameObjects = objs;
    }

    void OnEnable()
    {
        AlignItems();
    }

    void NotifySwitchTabs(int tab)
    {
        AlignItems();
    }

    void Start()
    {
        if (alignObject == null)
            alignObject = gameObject;

        AlignItems();
        currentDisplay = ScreenManager.GetDisplayStyle;
        WorldPosition = transform.position;
        
        // A parent dialog takes precedence over a DialogController on this object.
        if (DialogController.GetParentDialog(gameObject)!=null)
        {
            DialogController.GetParentDialog(gameObject).DialogOpenEvent += AlignItems;
        }
        else if (GetComponent<DialogController>()!=null)
        {
            GetComponent<DialogController>().DialogOpenEvent += AlignItems;
        }

        if (TabManager.GetTabManager(gameObject)!=null)
        {
            TabManager.GetTabManager(gameObject).switchTabEvent += NotifySwitchTabs;
        }
    }

    void Update()
    {
        // In the editor outside play mode this realigns every frame.
        if (ScreenManager.GetDisplayStyle != currentDisplay || forceRefresh || (Application.isEditor && !Application.isPlaying))
        {
            AlignItems();
            currentDisplay = ScreenManager.GetDisplayStyle;
        }
    }

    /** Draws a cube around each aligned object and around the AutoAlign object itself. */
    void OnDrawGizmosSelected()
    {
        if (alignObject == null)
            alignObject = gameObject;

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(alignObject.transform.position, new Vector3(width, height * 1.0f, 1));

        if (gameObjects != null)
        {
            for(int i = 0; i < gameObjects.Length; i++)
            {
                if (gameObjects[i] == null)
                    continue;

                if (gameObjects[i].activeSelf == false)
                    continue;

                if (gameObjects[i].GetComponent<Renderer>() == null)
                    continue;

                Bounds b = GetObjectSize(gameObjects[i], !parentObjectOnly);
                Gizmos.color = Color.red;
                Gizmos.DrawWireCube(b.center, b.size);
            }
        }

        Vector3 offset=Vector3.zero;
        // Measure only. The blue box shows the computed size around the align object, and the
        // green box shows the bounds from the last alignment.
        Vector3 size = LayoutObjects(Vector3.zero, Vector3.zero, false, ref offset);   

        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(alignObject.transform.position, size);
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(LayoutBounds.center, LayoutBounds.size);
    }

    /** Alignment modes. */
    public enum Alignment {Horizontal, /** Alignment left to right, see HAnchor. */ 
                           VerticalUp, /** Alignment from bottom row to top, see HAnchor. */ 
                           VerticalDown, /** Alignment from top row to bottom, see HAnchor. */ 
                           BoxDown, /** Alignment top left to bottom right, see HAnchor and VAnchor. */ 
                           BoxUp /** Alignment bottom left to top right, see HAnchor and VAnchor. */};
    /** Fixed spacing modes. */
    public enum Spacing {FixedWidth, /** No extra spacing, the items are placed next to each other. */
                         FixedSpacing, /** Fixed spacing the spacing between items will be a fixed value, the items will not be evenly positioned. */
                         Absolute /** Each object will have an offset based upon its extents or dimensions. */};
    /** Horizontal anchor for Alignment.VerticalUp and Alignment.VerticalDown rows. */
    public enum HAnchor {Left, /** Left justification. */
                         Right, /** Right justification. */
                         Center /** Center justification. */};
    /** Vertical anchor of the aligned objects. */
    public enum VAnchor {Top, /** Top justification. */
                         Bottom, /** Bottom justification. */
                         Center /** Center justification. */};
}
