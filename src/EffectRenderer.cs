/*
 * Draws and manages 2D game effects from one shared component: a pooled particle system rendered
 * as a single dynamic mesh, ring pools of pulse tracers, trackers that follow special marbles, and
 * spawned score and explosion prefabs. Other code reaches it through Instance and calls
 * AddParticle, BeginExplosion, AddRay/EndRaySet or AddPulseEffect. Those calls only fill pools and
 * lists, and Update turns the active particle list into quads each frame. Particles are created
 * only in Start and then move between the freeParticles stack and the activeParticles list, so
 * Start must run before any particle or pulse call. Score popups also add to the level score held
 * by LevelState.
 */
using UnityEngine;
using System.Collections;

public class EffectRenderer : MonoBehaviour
{
    /// <summary>
    /// Popup prefabs: CreateScoreChing uses scoreChing for Normal, scoreChingGold for Unlock and
    /// scoreChingUnfreeze for Unfreeze.
    /// </summary>
    public GameObject scoreChing = null;
    public GameObject scoreChingGold = null;
    public GameObject scoreChingUnfreeze = null;
    /// <summary>
    /// Optional prefab that BeginExplosion spawns for an Explode3 request, used only when
    /// marbleExplosionPrefab is not set.
    /// </summary>
    public GameObject explode3;
    /// <summary>
    /// Backing store for the whole pool: Start fills it with c_MaxParticles objects, and each one
    /// then moves between freeParticles and activeParticles.
    /// </summary>
    public ParticleEffect[] particleMem;
    public List activeParticles;
    public Stack freeParticles;
    /// <summary>
    /// Top speed in units per second for explosion particles; each gets a speed between a quarter
    /// of this and the full value, 1.25 to 5 with the default.
    /// </summary>
    public float moveRate = 5.0f;
    /// <summary>
    /// Alpha lost per second; particles start at alpha 1 and are retired at 0.01, so with 1.0 a
    /// particle lives about 0.99 seconds.
    /// </summary>
    public float fadeRate = 1.0f;
    /// <summary>
    /// Base half-size of particles: explosions pick from particleScale/1.2 to particleScale (0.25
    /// to 0.3 by default), and ray stars use particleScale/1.5 (0.2).
    /// </summary>
    public float particleScale = .3f;
    /// <summary>
    /// One mesh holding a quad per live particle; Start creates it and hands it to this object's
    /// MeshFilter.
    /// </summary>
    public Mesh mesh;
    /// <summary>
    /// Recounted from zero at the start of every Update; the code here only writes them.
    /// </summary>
    public int numFreeParticles = 0;
    public int numActiveParticles = 0;
    /// <summary>
    /// When set, supplies the position for BuildEffectLocation and the object for EffectOwner;
    /// otherwise the origin and this GameObject are used.
    /// </summary>
    public GameObject effectBuilderObject;
    /// <summary>
    /// When set, BeginExplosion spawns this prefab every time and ignores the requested count and
    /// type.
    /// </summary>
    public GameObject marbleExplosionPrefab;

    /// <summary>
    /// Pool size; the vertex buffers get 4 entries and the triangle buffer 6 entries per particle.
    /// </summary>
    static int c_MaxParticles = 100;
    /// <summary>
    /// AddRay refuses a pair once rayCount + 2 reaches this, so at most 28 vertices, 14 rays, are
    /// held at once.
    /// </summary>
    static int c_MaxRayVertices = 30;

    /// <summary>
    /// Number of tracers in each pulse pool; AddPulseEffect cycles through them.
    /// </summary>
    const int c_PulseEffectMax = 15;
    /// <summary>
    /// Parent under which Start instantiates every pulse tracer.
    /// </summary>
    public GameObject effectOwner = null;
    public PuzzlePieceTracer PuzzlePulsePrefab = null;
    public PuzzlePieceTracer PowerupPulsePrefab = null;
    public PuzzlePieceTracer PowerWheelPulzePrefab = null;
    public PuzzlePieceTracer PowerWheelZapPrefab = null;
    public PuzzlePieceTracer PowerWheelGrabPrefab = null;
    /// <summary>
    /// Start replaces these with new arrays of c_PulseEffectMax instances of the matching prefab.
    /// </summary>
    public PuzzlePieceTracer[] puzzlePulseEffect = null;
    public PuzzlePieceTracer[] powerupPulseEffect = null;
    public PuzzlePieceTracer[] powerWheelPulseEffect = null;
    public PuzzlePieceTracer[] powerWheelZapEffect = null;
    public PuzzlePieceTracer[] powerWheelGrabEffect = null;

    /// <summary>
    /// One tracker pool per special ball type; none is allocated here, so each must be assigned
    /// before a call touches its type.
    /// </summary>
    public SpecialMarbleTracker[] lightningMarbleObject = null;
    public SpecialMarbleTracker[] fireMarbleObject = null;
    public SpecialMarbleTracker[] bombMarbleObject = null;
    public SpecialMarbleTracker[] coinMarbleObject = null;
    public SpecialMarbleTracker[] hourglassMarbleObject = null;
    public SpecialMarbleTracker[] dumpMarbleObject = null;
    public SpecialMarbleTracker[] puzzleMarbleObject = null;

    public GameObject createPuzzlePrefab = null;

    /// <summary>
    /// Ring cursors: the index of the next tracer to start in each pulse pool.
    /// </summary>
    private int nextPuzzlePulseEffect = 0;
    private int nextPowerupPulseEffect = 0;
    private int nextPowerWheelPulseEffect = 0;
    private int nextPowerWheelZapEffect = 0;
    private int nextPowerWheelGrabEffect = 0;

    /// <summary>
    /// CPU-side mesh buffers, rewritten every Update and copied into mesh.
    /// </summary>
    private Vector3[] vertices;
    private Vector3[] normals;
    private Color[] colors;
    private Vector2[] uv;
    private int[] triangles;

    /// <summary>
    /// Ray endpoints stored in pairs; rayCount is the number of vertices held, not rays.
    /// </summary>
    private Vector3[] rayVertices;
    /// <summary>
    /// Optional tracker told the area each drawn particle covers.
    /// </summary>
    private DirtyRect dirtyRect;
    bool idle = true;
    int rayCount = 0;

    static EffectRenderer s_renderer = null;

    public static EffectRenderer Instance
    {
        get
        {
            // Unity's bool conversion treats a destroyed object as false, so a renderer that was
            // destroyed is looked up again.
            if (s_renderer)
                return s_renderer;
            // Falls back to an EffectRenderer already in the scene, then to a new GameObject
            // carrying one.
            s_renderer = FindObjectOfType(typeof(EffectRenderer)) as EffectRenderer;
            if (null == s_renderer)
            {
                GameObject go = new GameObject();
                go.name = "Effect Renderer";
                s_renderer = go.AddComponent(typeof(EffectRenderer)) as EffectRenderer;
            }
            return s_renderer;
        }
    }

    public GameObject EffectOwner
    {
        get
        {
            if (effectBuilderObject)
                return effectBuilderObject;
            return gameObject;
        }
    }

    public Vector3 BuildEffectLocation
    {
        get
        {
            if (effectBuilderObject)
                return effectBuilderObject.transform.position;
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Within the pool for the ball type, each tracker that is tracking is asked to stop following
    /// desc, and the search ends at the first one that returns true. Ball types without a case here
    /// are ignored.
    /// </summary>
    public void StopTrackingMarble(BallDescriptor desc)
    {
        switch (desc.BallType)
        {
            case BallRenderer.BallType.Lightning:
                for(int i = 0; i<lightningMarbleObject.Length; ++i) {
                    if (lightningMarbleObject[i].IsTrackingMarble)
                    {
                        if (lightningMarbleObject[i].StopTrackingMarble(desc))
                            break;
                    }
                }
                break;
            case BallRenderer.BallType.Fire:
                for (int i = 0; i < fireMarbleObject.Length; ++i)
                {
                    if (fireMarbleObject[i].IsTrackingMarble)
                    {
                        if (fireMarbleObject[i].StopTrackingMarble(desc))
                            break;
                    }
                }
                break;

            case BallRenderer.BallType.Bomb:
                for (int i = 0; i < bombMarbleObject.Length; ++i)
                {
                    if (bombMarbleObject[i].IsTrackingMarble)
                    {
                        if (bombMarbleObject[i].StopTrackingMarble(desc))
                            break;
                    }
                }
                break;
            case BallRenderer.BallType.Hourglass:
                for (int i = 0; i < hourglassMarbleObject.Length; ++i)
                {
                    if (hourglassMarbleObject[i].IsTrackingMarble)
                    {
                        if (hourglassMarbleObject[i].StopTrackingMarble(desc))
                            break;
                    }
                }
                break;
            case BallRenderer.BallType.Puzzle:
                for (int i = 0; i < puzzleMarbleObject.Length; ++i)
                {
                    if (puzzleMarbleObject[i].IsTrackingMarble)
                    {
                        if (puzzleMarbleObject[i].StopTrackingMarble(desc))
                            break;
                    }
                }
                break;
            case BallRenderer.BallType.BallDrop:
                for (int i = 0; i < dumpMarbleObject.Length; ++i)
                {
                    if (dumpMarbleObject[i].IsTrackingMarble)
                    {
                        if (dumpMarbleObject[i].StopTrackingMarble(desc))
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Spawns the prefab at BuildEffectLocation without a parent; does nothing when no prefab is
    /// set.
    /// </summary>
    public void CreatePuzzlePieceEffect()
    {
        if (createPuzzlePrefab)
            Object.Instantiate(createPuzzlePrefab, BuildEffectLocation, Quaternion.identity);
    }

    /// <summary>
    /// Gives desc to the first tracker in the pool for its type that is not tracking; if every
    /// tracker is busy, or the type has no case, the marble gets no tracker.
    /// </summary>
    public void BeginTrackSpecialMarbles(BallDescriptor desc)
    {
		switch (desc.BallType)
		{
            case BallRenderer.BallType.Lightning:
                for (int i = 0; i < lightningMarbleObject.Length; ++i)
                {
                    if (!lightningMarbleObject[i].IsTrackingMarble)
                    {
                        lightningMarbleObject[i].BeginTrackingMarble(desc);
                        break;
                    }
                }
                break;
            case BallRenderer.BallType.Fire:
                for (int i = 0; i < fireMarbleObject.Length; ++i)
                {
                    if (!fireMarbleObject[i].IsTrackingMarble)
                    {
                        fireMarbleObject[i].BeginTrackingMarble(desc);
                        break;
                    }
                }
                break;
            case BallRenderer.BallType.Bomb:
                for (int i = 0; i < bombMarbleObject.Length; ++i)
                {
                    if (!bombMarbleObject[i].IsTrackingMarble)
                    {
                        bombMarbleObject[i].BeginTrackingMarble(desc);
                        break;
                    }
                }
                break;
            case BallRenderer.BallType.Hourglass:
                for (int i = 0; i < hourglassMarbleObject.Length; ++i)
                {
                    if (!hourglassMarbleObject[i].IsTrackingMarble)
                    {
                        hourglassMarbleObject[i].BeginTrackingMarble(desc);
                        break;
                    }
                }
                break;
            case BallRenderer.BallType.Puzzle:
                for (int i = 0; i < puzzleMarbleObject.Length; ++i)
                {
                    if (!puzzleMarbleObject[i].IsTrackingMarble)
                    {
                        puzzleMarbleObject[i].BeginTrackingMarble(desc);
                        break;
                    }
                }
                break;
            case BallRenderer.BallType.BallDrop:
                for (int i = 0; i < dumpMarbleObject.Length; ++i)
                {
                    if (!dumpMarbleObject[i].IsTrackingMarble)
                    {
                        dumpMarbleObject[i].BeginTrackingMarble(desc);
                        break;
                    }
                }
                break;
		}
    }

    /// <summary>
    /// Each pool is used as a ring: with 15 tracers, once the cursor reaches 15 it wraps to 0
    /// before use, so the 16th call restarts tracer 0 even if it is still running. Wrapping before
    /// indexing keeps the cursor inside the array.
    /// </summary>
    public void AddPulseEffect(PulseEffect effect, Vector3 start, Vector3 end)
    {
        switch (effect)
        {
            case PulseEffect.Puzzle:
                if (nextPuzzlePulseEffect >= puzzlePulseEffect.Length)
                    nextPuzzlePulseEffect = 0;
                puzzlePulseEffect[nextPuzzlePulseEffect].BeginEffect(start, end);
                ++nextPuzzlePulseEffect;
                break;
            case PulseEffect.PowerUp:
                if (nextPowerupPulseEffect >= powerupPulseEffect.Length)
                    nextPowerupPulseEffect = 0;
                powerupPulseEffect[nextPowerupPulseEffect].BeginEffect(start, end);
                ++nextPowerupPulseEffect;
                break;
            case PulseEffect.PowerWheelFill:
                if (nextPowerWheelPulseEffect >= powerWheelPulseEffect.Length)
                    nextPowerWheelPulseEffect = 0;
                powerWheelPulseEffect[nextPowerWheelPulseEffect].BeginEffect(start, end);
                ++nextPowerWheelPulseEffect;
                break;
            case PulseEffect.PowerWheelZap:
                if (nextPowerWheelZapEffect >= powerWheelZapEffect.Length)
                    nextPowerWheelZapEffect = 0;
                powerWheelZapEffect[nextPowerWheelZapEffect].BeginEffect(start, end);
                ++nextPowerWheelZapEffect;
                break;
            case PulseEffect.PowerWheelGrab:
                if (nextPowerWheelGrabEffect >= powerWheelGrabEffect.Length)
                    nextPowerWheelGrabEffect = 0;
                powerWheelGrabEffect[nextPowerWheelGrabEffect].BeginEffect(start, end);
                ++nextPowerWheelGrabEffect;
                break;
        }
    }

    /// <summary>
    /// Selects which tracer pool AddPulseEffect draws from.
    /// </summary>
    public enum PulseEffect
    {
        Puzzle,
        PowerUp,
        PowerWheelFill,
        PowerWheelZap,
        PowerWheelGrab
    }
    

    /// <summary>
    /// Popup style for CreateScoreChing; only Normal, Unlock and Unfreeze have prefabs.
    /// </summary>
    public enum ChingEffect
    {
        None,
        Normal,
        Connect4,
        Connect5,
        Unlock,
        Unfreeze
    }

    /// <summary>
    /// Spawns a popup under this object, shows the score with the current multiplier and adds score
    /// times multiplier to the level score, e.g. 50 with multiplier 3 adds 150.
    /// </summary>
    public void CreateScoreChing(ChingEffect fx, Vector3 position, int score)
    {
        GameObject ching = null;
        switch (fx)
        {
            case ChingEffect.Normal:
                ching = Utils.InstantiateAsChild(scoreChing, position, gameObject, false);
                break;
            case ChingEffect.Unlock:
                ching = Utils.InstantiateAsChild(scoreChingGold, position, gameObject, false);
                break;
            case ChingEffect.Unfreeze:
                ching = Utils.InstantiateAsChild(scoreChingUnfreeze, position, gameObject, false);
                break;
        }

        // None, Connect4 and Connect5 leave ching null and return here, so they add no score
        // either.
        if (!ching)
            return;

        ScoreChing chingScript = ching.GetComponent(typeof(ScoreChing)) as ScoreChing;
        if (chingScript)
        {
            chingScript.SetScore(score, LevelState.Instance.ScoreMultiplier, false);
        }

        LevelState.Instance.Score += (score * LevelState.Instance.ScoreMultiplier);

        ching.transform.parent = gameObject.transform;
    }

    /// <summary>
    /// Chooses a particle's texture rectangle and colour scheme.
    /// </summary>
    public enum ParticleType
    {
        Bubble,
        SilverStar,
        GoldStar,
        Line,
        Snowflake,
        Lightning,
        Explode3
    }

    /// <summary>
    /// Update reports every drawn particle to this tracker; null turns the reports off.
    /// </summary>
    public void SetDirtyRectTracker(DirtyRect rect)
    {
        dirtyRect = rect;
    }

    /// <summary>
    /// Queues one ray from v1 to v2 for EndRaySet; pairs past capacity are dropped without notice.
    /// </summary>
    public void AddRay(Vector3 v1, Vector3 v2)
    {
        if (rayCount + 2 >= c_MaxRayVertices)
            return;
        rayVertices[rayCount] = v1;
        rayVertices[rayCount + 1] = v2;
        rayCount += 2;
    }

    /// <summary>
    /// Turns each queued ray, last added first, into a line of motionless gold stars and then
    /// empties the buffer.
    /// </summary>
    public void EndRaySet()
    {
        if (rayCount >= 2)
        {
            const float lerpIncr = 0.02f;
            while (rayCount >= 2)
            {
                // t grows by 0.02 before each star, so a ray gets about 50 stars running from just
                // past v2 to v1; with a 100-particle pool two rays can use it all, and AddParticle
                // drops the rest.
                float t = 0;
                while (t < 1.0f)
                {
                    t += lerpIncr;
                    AddParticle(Vector3.Lerp(rayVertices[rayCount - 1], rayVertices[rayCount - 2], t), Vector3.zero, particleScale / 1.5f, ParticleType.GoldStar);
                }
                rayCount -= 2;
            }
        }
        rayCount = 0;
    }

    /// <summary>
    /// Pops a free particle and sets its position, velocity (units per second), half-size, one full
    /// turn per second of spin and its texture rectangle, then puts it at the head of the active
    /// list. When the pool is empty the request is dropped.
    /// </summary>
    public void AddParticle(Vector3 pos, Vector3 dir, float size, ParticleType partype)
    {
        if (freeParticles.IsEmpty)
            return;
        ParticleEffect particle = (ParticleEffect)freeParticles.Pop();
        particle.position = pos;
        particle.alpha = 1.0f;
        particle.dir = dir;
        particle.size = size;
        particle.rotationIncr = 2.0f * Mathf.PI;

        switch (partype)
        {
            // Bubble, SilverStar and GoldStar take rectangles from the top quarter of the texture
            // (v from 0.75 to 1).
            case ParticleType.Bubble:
                particle.u1 = 0.0f;
                particle.u2 = 0.25f;
                particle.v1 = 0.75f;
                particle.v2 = 1.0f;
                // invertAlpha selects the colour scheme Update uses: false gives the
                // colour-shifting tint, true gives white that fades in and then out.
                particle.invertAlpha = false;
                break;
            case ParticleType.Line:
                particle.u1 = 0f;
                particle.u2 = 0.273f;
                particle.v1 = 0.75f;
                particle.v2 = 0.47f;
                particle.invertAlpha = true;
                break;
            case ParticleType.SilverStar:
                particle.u1 = 0.27f;
                particle.u2 = 0.53f;
                particle.v1 = 0.75f;
                particle.v2 = 1.0f;
                particle.invertAlpha = true;
                break;
            case ParticleType.GoldStar:
                particle.u1 = 0.75f;
                particle.u2 = 1.0f;
                particle.v1 = 0.75f;
                particle.v2 = 1.0f;
                particle.invertAlpha = true;
                break;
        }

        activeParticles.InsertHead(particle);

        idle = false;
    }

    // Use this for initialization
    void Start()
    {
        // Every particle is created here once and starts on the free stack, so the pool caps live
        // particles at 100.
        particleMem = new ParticleEffect[c_MaxParticles];
        freeParticles = new Stack();
        activeParticles = new List();
        for (int i = 0; i < c_MaxParticles; ++i)
        {
            particleMem[i] = new ParticleEffect();
            freeParticles.Push(particleMem[i]);
        }

        // Each pool gets 15 instances parented under effectOwner; all five prefab fields must be
        // assigned for Start to finish.
        puzzlePulseEffect = new PuzzlePieceTracer[c_PulseEffectMax];
        powerupPulseEffect = new PuzzlePieceTracer[c_PulseEffectMax];
        powerWheelPulseEffect = new PuzzlePieceTracer[c_PulseEffectMax];
        powerWheelZapEffect = new PuzzlePieceTracer[c_PulseEffectMax];
        powerWheelGrabEffect = new PuzzlePieceTracer[c_PulseEffectMax];

        for (int i = 0; i < c_PulseEffectMax; ++i)
        {
            puzzlePulseEffect[i] = Utils.InstantiateAsChild(PuzzlePulsePrefab.gameObject, Vector3.zero, effectOwner, false).GetComponent<PuzzlePieceTracer>();
            powerupPulseEffect[i] = Utils.InstantiateAsChild(PowerupPulsePrefab.gameObject, Vector3.zero, effectOwner, false).GetComponent<PuzzlePieceTracer>();
            powerWheelPulseEffect[i] = Utils.InstantiateAsChild(PowerWheelPulzePrefab.gameObject, Vector3.zero, effectOwner, false).GetComponent<PuzzlePieceTracer>();
            powerWheelZapEffect[i] = Utils.InstantiateAsChild(PowerWheelZapPrefab.gameObject, Vector3.zero, effectOwner, false).GetComponent<PuzzlePieceTracer>();
            powerWheelGrabEffect[i] = Utils.InstantiateAsChild(PowerWheelGrabPrefab.gameObject, Vector3.zero, effectOwner, false).GetComponent<PuzzlePieceTracer>();
        }


        mesh = new Mesh();

        // 4 vertices and 6 triangle indices per particle, i.e. 400 and 600 entries for 100
        // particles; the zero-filled index buffer starts every quad as a degenerate triangle.
        vertices = new Vector3[c_MaxParticles * 4];
        normals = new Vector3[c_MaxParticles * 4];
        colors = new Color[c_MaxParticles * 4];
        uv = new Vector2[c_MaxParticles * 4];
        triangles = new int[c_MaxParticles * 6];

        rayVertices = new Vector3[c_MaxRayVertices];

        // Every normal points along -z.
        for (int i = 0; i < c_MaxParticles * 4; ++i)
        {
            normals[i] = Vector3.back;

        }

        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.colors = colors;
        mesh.uv = uv;
        mesh.triangles = triangles;
        // Fixed bounds of 55 by 32 units centred on the origin.
        Vector3 size = new Vector3(55, 32, 1);
        Bounds bounds = new Bounds(Vector3.zero, size);
        mesh.bounds = bounds;

        // Requires a MeshFilter on the same GameObject.
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        filter.mesh = mesh;
    }

    /// <summary>
    /// Uses the first that applies: marbleExplosionPrefab parented here, the explode3 prefab for
    /// Explode3 placed at pos without a parent, or a burst of up to particles pooled particles that
    /// stops when the pool runs dry.
    /// </summary>
    public void BeginExplosion(Vector3 pos, int particles, ParticleType pType)
    {
        if (marbleExplosionPrefab)
        {
            Utils.InstantiateAsChild(marbleExplosionPrefab, pos, gameObject, false);
            return;
        }
        if((pType == ParticleType.Explode3) && explode3)
        {
            GameObject.Instantiate(explode3, pos, Quaternion.identity);
            return;
        }
        for (int i = 0; i < particles; ++i)
        {
            if (freeParticles.IsEmpty)
                return;
            ParticleEffect particle = (ParticleEffect)freeParticles.Pop();
            particle.position = pos;
            particle.alpha = 1.0f;
            // Direction is a random point in the square from -1 to 1, scaled to length 1 and then
            // to a speed; e.g. (0.6, -0.8) is already unit length, and a speed of 3 gives (1.8,
            // -2.4) units per second.
            particle.dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
            particle.dir.Normalize();
            particle.dir *= Random.Range(moveRate / 4, moveRate);
            particle.size = Random.Range(particleScale / 1.2f, particleScale);
            switch (pType)
            {
                case ParticleType.SilverStar:
                    particle.u1 = 0.27f;
                    particle.u2 = 0.53f;
                    particle.v1 = 0.75f;
                    particle.v2 = 1.0f;
                    particle.invertAlpha = true;
                    break;
                case ParticleType.GoldStar:
                    particle.u1 = 0.75f;
                    particle.u2 = 1.0f;
                    particle.v1 = 0.75f;
                    particle.v2 = 1.0f;
                    particle.invertAlpha = true;
                    break;
                case ParticleType.Snowflake:
                case ParticleType.Bubble:
                    particle.u1 = 0.0f;
                    particle.u2 = 0.25f;
                    particle.v1 = 0.75f;
                    particle.v2 = 1.0f;
                    particle.invertAlpha = false;
                    break;
                case ParticleType.Explode3:
                    particle.u1 = 0.0f;
                    particle.u2 = 1.0f;
                    particle.v1 = 0.0f;
                    particle.v2 = 1.0f;
                    break;
            }

                activeParticles.InsertHead(particle);
        }
        idle = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Every frame, each active particle fades, spins and grows; it is then either returned to
        // the pool or moved and written as one quad. Leftover vertex slots are parked off to the
        // side and the buffers are copied into the mesh.
        int particlesDrawn = 0;
        int vertexCount = 0;
        int triangleCount = 0;
        // Unscaled time keeps effects moving and fading while Time.timeScale is 0 or slowed.
        float deltaTime = Time.unscaledDeltaTime;

        freeParticles.ResetEnumeration();
        numFreeParticles = 0;
        while (freeParticles.NextEnumeration())
        {
            ++numFreeParticles;
        }
        
        
        activeParticles.ResetEnumeration();
        numActiveParticles = 0;
        while (activeParticles.NextEnumeration())
        {
            ++numActiveParticles;
            ParticleEffect particle = (ParticleEffect)activeParticles.GetCurrentEnumeration();
            // sizeIncr and rotationIncr are per-second rates, like fadeRate.
            particle.alpha -= deltaTime * fadeRate;
            particle.rotation += deltaTime * particle.rotationIncr;
            particle.size += deltaTime * particle.sizeIncr;
            
            // A particle at or below 0.01 alpha is unlinked and pushed back on the free stack this
            // frame without being drawn.
            if (particle.alpha <= .01f)
            {
                activeParticles.Remove(particle);
                freeParticles.Push(particle);
            }
            else
            {
                // dir is a velocity, so position advances by dir times the frame time.
                particle.position = particle.position + particle.dir * deltaTime;

                vertices[vertexCount].x = particle.position.x - particle.size;
                vertices[vertexCount].y = particle.position.y - particle.size;
                vertices[vertexCount + 1].x = particle.position.x + particle.size;
                vertices[vertexCount + 1].y = particle.position.y - particle.size;
                vertices[vertexCount + 2].x = particle.position.x - particle.size;
                vertices[vertexCount + 2].y = particle.position.y + particle.size;

                vertices[vertexCount + 3].x = particle.position.x + particle.size;
                vertices[vertexCount + 3].y = particle.position.y + particle.size;
                // The corners lie on a circle of radius size at rotation, +90°, +180° and +270°,
                // which makes a square turned by rotation with corners 0 to 3 in order round it,
                // all at z = -1.
                vertices[vertexCount].x = particle.position.x + particle.size * Mathf.Cos(particle.rotation);
                vertices[vertexCount].y = particle.position.y + particle.size * Mathf.Sin(particle.rotation);
                vertices[vertexCount].z = -1.0f;

                vertices[vertexCount + 1].x = particle.position.x + particle.size * Mathf.Cos(particle.rotation + Mathf.PI / 2.0f);
                vertices[vertexCount + 1].y = particle.position.y + particle.size * Mathf.Sin(particle.rotation + Mathf.PI / 2.0f);
                vertices[vertexCount + 1].z = -1.0f;

                vertices[vertexCount + 2].x = particle.position.x + particle.size * Mathf.Cos(particle.rotation + Mathf.PI);
                vertices[vertexCount + 2].y = particle.position.y + particle.size * Mathf.Sin(particle.rotation + Mathf.PI);
                vertices[vertexCount + 2].z = -1.0f;

                vertices[vertexCount + 3].x = particle.position.x + particle.size * Mathf.Cos(particle.rotation + Mathf.PI * 1.5f);
                vertices[vertexCount + 3].y = particle.position.y + particle.size * Mathf.Sin(particle.rotation + Mathf.PI * 1.5f);
                vertices[vertexCount + 3].z = -1.0f;
                uv[vertexCount].x = particle.u1;
                uv[vertexCount].y = particle.v1;
                uv[vertexCount + 1].x = particle.u2;
                uv[vertexCount + 1].y = particle.v1;
                uv[vertexCount + 2].x = particle.u1;
                uv[vertexCount + 2].y = particle.v2;
                uv[vertexCount + 3].x = particle.u2;
                uv[vertexCount + 3].y = particle.v2;
                // The UVs left on the corners are 0 (u1,v1), 1 (u2,v1), 2 (u2,v2) and 3 (u1,v2),
                // following the same order round the square so the texture rectangle turns with
                // the quad.
                uv[vertexCount].x = particle.u1;
                uv[vertexCount].y = particle.v1;
                uv[vertexCount + 1].x = particle.u2;
                uv[vertexCount + 1].y = particle.v1;
                uv[vertexCount + 3].x = particle.u1;
                uv[vertexCount + 3].y = particle.v2;
                uv[vertexCount + 2].x = particle.u2;
                uv[vertexCount + 2].y = particle.v2;

                // White with opacity 2 − 2·alpha above 0.5 and 2·alpha below it, so it rises and
                // falls: alpha 1 gives 0, 0.75 gives 0.5, 0.5 gives 1 and 0.25 gives 0.5.
                if (particle.invertAlpha)
                {
                    colors[vertexCount].r = 1.0f;
                    colors[vertexCount].g = 1.0f;
                    colors[vertexCount].b = 1.0f;
                    if (particle.alpha > 0.5f)
                    {
                        colors[vertexCount].a = Mathf.Lerp(2.0f, 0.0f, particle.alpha);
                    }
                    else
                    {
                        colors[vertexCount].a = Mathf.Lerp(0.0f, 2.0f, particle.alpha);
                    }
                }
                else
                {
                    // Shifts from cyan (r 0, g 1, b 1 at alpha 1) toward red, with opacity equal
                    // to alpha; alpha 0.5 gives (0.5, 0.5, 0.5, 0.5).
                    colors[vertexCount].r = Mathf.Lerp(1, 0, particle.alpha);
                    colors[vertexCount].g = Mathf.Lerp(0, 1, particle.alpha);
                    colors[vertexCount].b = Mathf.Lerp(0, 1, particle.alpha);
                    colors[vertexCount].a = particle.alpha;
                }

                // All four corners share one colour.
                colors[vertexCount + 1] = colors[vertexCount];
                colors[vertexCount + 2] = colors[vertexCount];
                colors[vertexCount + 3] = colors[vertexCount];

                triangles[triangleCount] = vertexCount + 1;
                triangles[triangleCount + 1] = vertexCount;
                triangles[triangleCount + 2] = vertexCount + 2;

                triangles[triangleCount + 3] = vertexCount + 1;
                triangles[triangleCount + 4] = vertexCount + 2;
                triangles[triangleCount + 5] = vertexCount + 3;
                triangles[triangleCount] = vertexCount + 1;
                triangles[triangleCount + 1] = vertexCount;
                triangles[triangleCount + 2] = vertexCount + 2;

                // The triangles (1,0,2) and (0,3,2) share the diagonal from corner 0 to corner 2
                // and together cover the square.
                triangles[triangleCount + 3] = vertexCount;
                triangles[triangleCount + 4] = vertexCount + 3;
                triangles[triangleCount + 5] = vertexCount + 2;

                vertexCount += 4;
                triangleCount += 6;

                // Dirty area is a square whose half-size is the particle size with a floor of
                // 0.25, e.g. size 0.2 gives a 0.5 by 0.5 rect centred on the particle; since the
                // corners lie at distance size, the square covers the quad.
                float dirtyRectSize = particle.size;
                if (dirtyRectSize < 0.25f)
                    dirtyRectSize = 0.25f;

                if (dirtyRect)
                    dirtyRect.AddDirtyRect(particle.position.x - dirtyRectSize, particle.position.y - dirtyRectSize, dirtyRectSize * 2, dirtyRectSize * 2);

                ++particlesDrawn;


                // Ends the walk and logs once 200 particles have been written in one frame.
                if (particlesDrawn >= c_MaxParticles * 2)
                {
                    Utils.Log("Auto-break. Exceeded particle range. ");
                    break;
                }
            }
        }

        if (vertexCount == 0)
        {
            idle = true;
        }
        // Slots past the last quad move to (-100, -100); the index slots of unused quads point
        // only at their own vertex slots, so any earlier quad left in them is drawn there.
        for (; vertexCount < c_MaxParticles * 4; ++vertexCount)
        {
            vertices[vertexCount].x = -100;
            vertices[vertexCount].y = -100;
        }
        
        // Vertices are set before triangles because Unity rejects triangle indices beyond the
        // current vertex count.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.colors = colors;
        mesh.triangles = triangles;
    }

    /// <summary>
    /// Pooled particle data, linked into activeParticles through List.Element; when reused, it
    /// keeps every field that the spawning call does not overwrite.
    /// </summary>
    public class ParticleEffect : List.Element
    {
        public float size;
        public Vector3 position;
        public Vector3 dir;
        public float u1;
        public float v1;
        public float u2;
        public float v2;
        /// <summary>
        /// Serves as remaining life: 1 at spawn, retired at or below 0.01.
        /// </summary>
        public float alpha;
        public bool invertAlpha;
        /// <summary>
        /// In radians; rotationIncr is added per second.
        /// </summary>
        public float rotation;
        public float rotationIncr;
        public float sizeIncr;

        /// <summary>
        /// Text for logs and debugging.
        /// </summary>
        public override string ToString()
        {
            return "Particle: " + position.ToString() + " Alpha: " + alpha + " Size: " + size;
        }
    }

}
