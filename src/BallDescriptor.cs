/*
 * Holds the per-marble state that other code reads and writes: type, play state, render and atlas
 * data, a rolling angle and scale. Each frame it keeps the rigidbody on the z = 0 plane and limits
 * its speed. It frees the ball once it falls below y = -100, and it turns horizontal travel into
 * rotation. On collisions it plays a glass sound scaled by impact speed, then flags the tracker
 * for its BallType so the tracker rechecks collisions starting from this ball's TrackerID.
 */
using UnityEngine;

public class BallDescriptor : MonoBehaviour
{
    /// <summary>
    /// Marks ballIndex and trackerID as unassigned; Update logs an error while ballIndex still
    /// holds this value.
    /// </summary>
    const int   c_InvalidIndex = -1;
   
    public int                  ballIndex = c_InvalidIndex;
    private int                 trackerID = c_InvalidIndex;
    private float               radius    = 1;
    private float               angle;
    /// <summary>
    /// Only the Radius setter sets the circumference, which Update divides travel by to get a
    /// fraction of a revolution.
    /// </summary>
    private float               circum;
    private float               meshScale = 1.4f;
    private float               targetScale = 1.4f;
    private float               currentScale  = 1.4f;
    public BallRenderer.BallType ballID;
    /// <summary>
    /// Far-off start value that Start replaces with the real position before the first travel
    /// measurement.
    /// </summary>
    private Vector3             lastPosition = Vector3.up * 1000f;
    private Vector3             renderPosition = Vector3.up * 1000f;
    public BallRenderer.BallState            state = BallRenderer.BallState.Free;
    private Vector3             lastVelocityDir;
    private float               alpha = 1f;
    private BallTracker         tracker;

    private MarbleAtlas.ID      atlasID;
    private Vector3             dir;
    private bool                searchState;

    private bool   isfullSize = true;
    
    // Accessors
    public Vector3   Position
    {
        get { return lastPosition;}
        set { lastPosition = value;}
    }
    
    public Vector3   RenderPosition
    {
        get { return renderPosition;}
        set { renderPosition = value;}
    }
    
    public float Radius
    {
        get{ return radius;}
        set
        {
            radius = value;
            // Mesh scale, circumference and transform scale are all derived together, and current
            // and target scale are made equal so no scale change is left pending. Radius 0.5 gives
            // meshScale 0.7 and circum about 3.14.
            meshScale = radius * 1.4f;
            circum = (2f * Mathf.PI * radius);
            transform.localScale = new Vector3(radius, radius, radius);
            targetScale = meshScale;
            currentScale = targetScale;
        }
    }
    
    public float TargetScale
    {
        get{ return targetScale;}
        set
        {
            targetScale = value;
            // A target of about zero means restore the normal mesh scale.
            if(Mathf.Approximately(targetScale, 0f))
            {
                targetScale = meshScale;
            }
        }
    
    }
    public bool IsFullSize
    {
        get{ return isfullSize;}
        set
        {
            isfullSize = value;
        }
    
    }

    public float MeshScale
    {
        get
        {
            // Reading this property has a side effect on the ParticleFx layer. At full size each
            // read eases meshScale toward radius * 1.4 by a Time.deltaTime fraction; for example
            // 1.4 toward 0.7 with deltaTime 0.02 gives 1.386. Otherwise it snaps to 1.4. Reading
            // it more than once per frame eases faster.
            if (gameObject.layer == (int)Layer.ParticleFx)
            {
                if(isfullSize)
                {
                    meshScale = Mathf.Lerp(meshScale,radius * 1.4f,Time.deltaTime);
                }
                else
                    meshScale = 1.4f;
            }

            
            return meshScale;
        }
    }

    public float Rotation
    {
        get { return angle; }
        set { angle = value; }
    }

    public float Alpha
    {
        get { return  alpha; }
        set { alpha =value; }
    }
    
    public Vector3   Direction
    {
        get { return dir; }
        set { dir = value; }
    }
    
    public MarbleAtlas.ID   AtlasID
    {
        get { return atlasID; }
        set { atlasID = value; }
    }
    
    public bool             Searched
    {
        get { return searchState; }
        set { searchState = value; }
    }

    public int              TrackerID
    {
        get { return trackerID; }
        set { trackerID = value; }
    }
    
    public BallRenderer.BallType   BallType
    {
        get{ return ballID;}
        set
        {
            ballID  = value;
            // The setter also fetches the tracker for the new type; writing the public ballID
            // field directly leaves tracker unchanged.
            tracker = BallRenderer.Instance.GetBallTracker(value);
        }
    }
    
    public BallRenderer.BallState   State
    {
        get{ return state;}
        set{ state = value; }
    }
    
    public bool                     IsParticle
    {
        get{ return state == BallRenderer.BallState.Particle; }
    }
    
    public bool                     IsActive
    {
        get
        {
            // Frozen and both locked states still count as in play.
            return state == BallRenderer.BallState.Active || 
                    state == BallRenderer.BallState.Frozen ||
                    state == BallRenderer.BallState.Locked ||
                    state == BallRenderer.BallState.Locked2;}
    }

    public bool                     IsPowerUp
    {
        get
        {
            return BallType == BallRenderer.BallType.Fire ||
                    BallType == BallRenderer.BallType.Lightning ||
                    BallType == BallRenderer.BallType.Bomb ||
                    BallType == BallRenderer.BallType.Hourglass;
        }
    }

    public bool                     IsPuzzle
    {
        get{ return BallType == BallRenderer.BallType.Puzzle; }
    }

    public bool                     IsLocked
    {
        get{ return state == BallRenderer.BallState.Locked || state == BallRenderer.BallState.Locked2; }
    }

    public bool                     IsFrozen
    {
        get{ return state == BallRenderer.BallState.Frozen; }
    }

    public Vector3                  PowerupPosition
    {
        get
        {
            switch (BallType)
            {
                case BallRenderer.BallType.Fire:
                    return PowerArea.Instance.FirePosition;
                
                case BallRenderer.BallType.Bomb:
                    return PowerArea.Instance.BombPosition;
                
                case BallRenderer.BallType.Hourglass:
                    return PowerArea.Instance.HourglassPosition;
                
                case BallRenderer.BallType.Lightning:
                    return PowerArea.Instance.LightningPosition;
                
                default:
                    // Any type without its own slot, including non-power-ups, maps to the power
                    // wheel position.
                    return PowerArea.Instance.PowerWheelPosition;
            }
        }
    }

    public int                      BallIndex
    {
        get { return ballIndex; }
        set { ballIndex = value; }
    }
    
    
    // Methods
    
    public void     SnapshotAndCachePosition()
    {
        // Resets the travel baseline, so movement before this call adds no rotation.
        lastPosition = gameObject.transform.position;
    }
    
    void  Start()
    {
        lastPosition = transform.position;
    }

    public void     DestroyBall()
    {
        BallRenderer.Instance.FreeBall(this);
    }

    void  OnCollisionEnter(Collision obj)
    {
        // The position is refreshed before the early return, so the travel measured in the next
        // Update starts at the contact point.
        lastPosition = gameObject.transform.position;

        if (tracker == null || obj == null || obj.rigidbody == null)
            return;

        // With no LevelState present the sound still plays.
        if (LevelState.Instance == null || LevelState.Instance.IsGameStarted)
        {
            // The other body's speed divided by 10 sets the sound level. Speed 5 gives 0.5 and
            // plays at Low priority with 0.125 as the second argument. Speed 8 gives 0.8 and plays
            // at Normal priority. Speeds of 3 or less play nothing.
            float velocity = obj.rigidbody.velocity.magnitude / 10f;
            if (velocity > 0.3f)
            {
                if (velocity > 0.7f)
                    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.MarbleOnGlass, velocity / 4f, AudioManager.AudioPriority.Normal);
                else
                    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.MarbleOnGlass, velocity / 4f, AudioManager.AudioPriority.Low);
            }
        }
        // This runs whether or not a sound played, so every counted contact makes the tracker
        // search again starting from this ball.
        tracker.IsCollisionsDirty = true;
        tracker.StartSearchID = TrackerID;
    }
    
    void Update()
    {
        Vector3 pos = transform.position;
        
        // Balls are pushed back onto the z = 0 plane whenever they drift more than 0.001 off it.
        if (pos.z > 0.001f || pos.z < -0.001f)
        {
            pos.z = 0;
            transform.position = pos;   
        }
        
        // A ball that has fallen this far is returned to BallRenderer, and nothing else runs this
        // frame.
        if(pos.y < -100)
        {
            BallRenderer.Instance.FreeBall(this);
            return;
        }

        Vector3 vel = GetComponent<Rigidbody>().velocity;
        float speed = vel.magnitude;
        Vector3 velocityDir = vel;
        velocityDir.Normalize();

        if (vel.z > 0.001f || vel.z < -0.001f)
        {
            vel.z = 0;
            GetComponent<Rigidbody>().velocity = vel;
        }

        const float maxSpeed = 50f;
        // Limits speed to 50 while keeping the direction sampled before z was cleared.
        if (speed > maxSpeed)
        {
            GetComponent<Rigidbody>().velocity = velocityDir * maxSpeed;
        }

        lastVelocityDir = velocityDir;

        Vector3 travelAmt = pos - lastPosition;
        float distTraveled = travelAmt.magnitude;

        // lastPosition is not updated on an early return, so small moves add up until the total
        // passes 0.015.
        if (distTraveled < 0.015f)
            return;
        
        if(ballIndex == c_InvalidIndex)
            Utils.LogError("Unable to resolve ball index");

        // Travel over circumference times 2π gives travel / radius in radians: with radius 1,
        // moving 0.5 turns the ball by 0.5 rad. Moving right lowers the angle, moving left raises
        // it, and purely vertical motion leaves it unchanged.
        float fractTravel = (distTraveled / circum);

        if (lastPosition.x < pos.x)
            angle -= (2 * Mathf.PI * fractTravel);
        else if (lastPosition.x > pos.x)
            angle += (2 * Mathf.PI * fractTravel);

        lastPosition = pos;
    }
}
