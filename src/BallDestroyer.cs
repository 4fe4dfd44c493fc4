/*
 * Handles whatever collides with this object. A ball of a type BallRenderer reports as active is
 * moved to (0, 20, 0) with zero velocity. Any other ball is freed, costs 100 points and is counted
 * in statistics, and a score popup appears if the game has started. An object without a
 * BallDescriptor is destroyed.
 */
using UnityEngine;

public class BallDestroyer : MonoBehaviour
{
    public GameObject scoreDropText;
    public float Y = 5;
    
    void OnCollisionEnter(Collision info)
    {                   
        BallDescriptor ball = info.gameObject.GetComponent(typeof(BallDescriptor)) as BallDescriptor;

        // Active-type balls are put back at rest instead of being removed, and no penalty applies.
        if(ball && BallRenderer.Instance.IsActiveBall(ball.BallType))
        {
            Vector3 pos = Vector3.zero;
            pos.y = 20f;
            ball.gameObject.transform.position = pos;
            ball.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        else if (ball)
        {
            ball.DestroyBall();
            // The 100-point deduction applies even before the game starts; only the popup depends
            // on IsGameStarted.
            LevelState.Instance.Score -= 100;
            if(LevelState.Instance.IsGameStarted)
            {
                GameObject go = Utils.InstantiateAsChild(scoreDropText, 
                                                         new Vector3(0, Y, 0), 
                                                         EffectRenderer.Instance.gameObject,
                                                         false);
                if(go)
                {
                    ScoreChing scoreText = go.GetComponent(typeof(ScoreChing)) as ScoreChing;
                    if( scoreText)
                    {
                        // In Elimination and Race the popup shows 100. In every other mode it
                        // shows -100 with false as the third argument.
                        if((scoreDropText && GameState.Instance.PlayMode == GameState.GamePlayMode.Elimination) || (scoreDropText && GameState.Instance.PlayMode == GameState.GamePlayMode.Race))
                        {
                            scoreText.SetScore(100, 1);
                        }
                        else
                        {
                            scoreText.SetScore(-100, 1, false);
                        }
                    }
                }
            }
            // Every freed ball is recorded both as a statistic and through GameState, whether or
            // not the game has started.
            Statistics.Instance.Incr("DroppedOutOfJar", 1);
            GameState.Instance.RecordDumpBall();
        }
        else
        {
            // Objects without a BallDescriptor are destroyed outright.
            UnityEngine.Object.DestroyObject(info.gameObject);
        }
    }
}
