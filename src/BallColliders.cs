/*
 * Tracks which balls are touching this one, and once two or more touching balls share this ball's
 * ballID, spawns explosions and destroys those balls and itself through their BallDescriptor.
 * Contacts are stored in a fixed ten-slot array when a collision starts and cleared when it ends.
 * Update keeps the ball on the z = 0 plane.
 */
using UnityEngine;

public class BallColliders : MonoBehaviour
{
    private int maxObj = 10;
    private Ball[] objList;
    /// <summary>
    /// One past the highest slot filled so far, so the scans below read only up to it.
    /// </summary>
    private int totalObj;
    private bool startCalled = false;
    public int ballID;
    public GameObject explosion;
    public bool addExplosionForce;

    private struct Ball
    {
        public GameObject obj;
        public int ballID;
    }
    
    void Start()
    {
        // OnCollisionEnter can call Start before Unity does, so this guard keeps the array from
        // being reallocated and the recorded contacts lost.
        if(startCalled == true)
            return;

        objList = new Ball[maxObj];
        totalObj = 0;
        startCalled = true;
    }
    
    void OnCollisionEnter(Collision obj)
    {
        if(startCalled == false)
            Start();
        
        if(GameState.Instance.IsStickyBall())
        {
            this.GetComponent<Rigidbody>().useGravity = false;
            this.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        
        BallColliders otherBall = obj.gameObject.GetComponent(typeof(BallColliders)) as BallColliders;
        
        if( !otherBall)
            return;

        // Puts the other ball in the first empty slot, where a destroyed object also tests as
        // empty; if all ten slots are full, the contact is not recorded.
        for(int count = 0; count < maxObj; count++)
        {
            if(objList[count].obj)
                continue;

            // Filling slot 3 while totalObj is 2 raises totalObj to 4.
            if(totalObj < (count+1))
                totalObj = count+1;
            
            objList[count].obj = obj.gameObject;
            objList[count].ballID = otherBall.ballID;

            break;
        }
        
        if(totalObj < 2)
            return;
        
        int sameTypeCount = 0;
        
        for(int count = 0; count < totalObj; count++)
        {
            if(objList[count].obj == null)
                continue;
            
            if(objList[count].ballID == ballID)
                sameTypeCount++;
        }
        
        // With its own ballID 3 and touching IDs 3, 3 and 5, the count is 2, so both 3s and this
        // ball are destroyed; a single match returns here.
        if(sameTypeCount < 2)
            return;
        
        for(int count = 0; count < totalObj; count++)
        {
            if(objList[count].obj == null || objList[count].ballID != ballID)
                continue;
                
            try
            {
                if(explosion)
                    GameObject.Instantiate(explosion, objList[count].obj.transform.position,Quaternion.identity);
            }
            catch
            {
            }

                DestroyBall(objList[count].obj);
                                
        }
        if(explosion)
            GameObject.Instantiate(explosion, transform.position,Quaternion.identity);
        
        DestroyBall(this.gameObject);
    }
    
    private void DestroyBall(GameObject obj)
    {
        if (obj == null)
        {
            Utils.LogError("Asked to destroy a NULL ball");
            return;
        }

        BallDescriptor ball = obj.GetComponent(typeof(BallDescriptor)) as BallDescriptor;

        if (ball == null)
            Utils.LogError("Object passed that isn't a ball");
        else
            ball.DestroyBall();
    }
    
    void OnCollisionExit(Collision obj)
    {
        for(int count = 0; count < totalObj; count++)
        {
            if(objList[count].obj == obj.gameObject)
            {
                objList[count].obj = null;
                
                // Clearing the highest slot rescans every slot, and totalObj becomes one past the
                // last slot still filled.
                if((count+1) == totalObj)
                {
                    for(int count1 = 0; count1 < maxObj; count1++)
                    {
                        if(objList[count1].obj)
                            totalObj = (count1+1);
                    }
                }
                break;
            }
        }
    }
    
    public int GetBallID()
    {
        return ballID;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = this.transform.position;
        pos.z = 0f;
        this.transform.position = pos;
        
        // Velocity along z is also zeroed, so the physics step does not carry the ball off the
        // plane.
        pos  = this.GetComponent<Rigidbody>().velocity;
        pos.z = 0f;
        this.GetComponent<Rigidbody>().velocity = pos;
    }
}
