/// <summary>
/// Keeps track of the balls the player cares about (balls popped in the jar,
/// frozen balls and locked balls) in one small list, so that collision searches
/// only look at these balls instead of every active ball.  Every time a ball is
/// added, it gets its index in the list as its tracker id.  As the ball is
/// removed, the last ball in the list takes its slot.
/// </summary>


using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Invariant: balls[0..totalBalls) are the tracked balls, each with TrackerID equal to its index,
/// and untracked balls hold -1. There is no capacity check, so a 51st TrackBall throws
/// IndexOutOfRangeException.
/// </summary>
public class BallTracker
{
  /// List of balls
  private BallDescriptor[] balls;

  /// Total active balls in this list
  private int             totalSearch;

  /// Total Balls in the live list
  private int             totalBalls;

  /// Total number of collisions
  private int             totalCollisions;
  const int               c_MaxBalls = 50;
  const int               c_CollisionListSize = 2 * c_MaxBalls;

  private BallDescriptor[] mergeBalls;

  /// A collision list in an array
  private BallDescriptor[] collisionList;

  /// Ball radius
  private float marbleRadius = 1.0f;

  /// Distance squared that a ball can be away for a match
  private float connectRadius = 1.1f;

  /// index from which to begin a search
  private int startSearchIndex = -1;

  /// is the dirty bit set for collisions?
  private bool collisionDirty;

  public BallTracker()
  {
    balls = new BallDescriptor[c_MaxBalls];
    // Room for this tracker's balls plus another tracker's, each capped at c_MaxBalls.
    mergeBalls = new BallDescriptor[2 * c_MaxBalls];
    // Each ball enters the collision list at most once, so it never needs more than the merged
    // count of 100.
    collisionList = new BallDescriptor[c_CollisionListSize];
  }

  public BallDescriptor[] CollisionList
  {
    get { return collisionList; }
  }

  public BallDescriptor[] ActiveList
  {
    get { return balls; }
  }

  /// Is the collision list dirty?
  public bool IsCollisionsDirty { get { return collisionDirty; } set { collisionDirty = value; } }
  
  /// Set the search that you want to initiate a search from
  public int StartSearchID { set { startSearchIndex = value; } }

  /// how many collisions were recorded
  public int NumCollisions
  {
    get { return totalCollisions; }
  }

  /// get the total number of active balls being tracked
  public int NumActiveBalls
  {
    get { return totalBalls; }
  }

  public void ValidateBalls()
  {
    for (int i = 0; i < totalBalls; ++i)
    {
      if (balls[i].TrackerID != i)
      {
        Utils.LogError("Ball ID is not equal to the index on "
          + balls[i].gameObject.name + ". it should be " + i + " but is " + balls[i].TrackerID);
      }
    }
  }

  /// Add ball to the tracked list
  public void TrackBall(BallDescriptor ball)
  {
    ValidateBalls();

    // if the ball isn't invalid, then error out
    if (ball.TrackerID >= 0)
    { Utils.LogError("Ball already appears to be added to the list"); }

    // error check
    for (int i = 0; i < totalBalls; ++i)
    {
      if (balls[i].gameObject == ball.gameObject)
      {
        Utils.LogError("Ball added to track list twice");
      }
    }

    // square the radius
    marbleRadius = 1.0f;
    // connectRadius ends up (1.0 * 1.3 * 2)^2 = 6.76, a squared distance.
    connectRadius = marbleRadius * 1.3f;
    connectRadius *= 2;
    connectRadius *= connectRadius;

    // add to the end of the list
    ball.TrackerID = totalBalls;
    balls[totalBalls] = ball;
    balls[totalBalls].Searched = false;
    ++totalBalls;
    ValidateBalls();
  }

  /// Release this ball from the tracked list
  public void ReleaseTrack(BallDescriptor ball)
  {
    ValidateBalls();
    if (ball.TrackerID < 0)
    {
      // this can happen, not really an error
      return;
    }

    // move the last ball into the released slot
    balls[ball.TrackerID] = balls[totalBalls - 1];
    balls[ball.TrackerID].TrackerID = ball.TrackerID;
    // Must come after the line above: when the released ball was itself last, it was just given
    // its own index back, and this resets it to -1 before its slot is nulled.
    ball.TrackerID = -1;
    balls[totalBalls - 1] = null;
    --totalBalls;
    ValidateBalls();
  }

  /// Search for collision details
  public int Search(int index)
  {
    // Depth-first flood fill over mergeBalls. Any unsearched ball close enough to this one joins
    // collisionList and is marked Searched, so each is recorded once and the recursion ends.
    // Returns the number of Search calls made, including this one, or 0 for an out-of-range index.
    if (index < 0 || index >= totalSearch) { return 0; }

    float distToCheck;
    Vector3 delta;
    int retval = 0;

    if (mergeBalls[index] == null)
    {
      Utils.LogError("Tracker doesn't exist on index " + index);
    }

    if (mergeBalls[index] == null)
    {
      Utils.LogError("Ball updater not assigned on index " + index);
    }
    Vector3 pos1 = mergeBalls[index].Position;
    float rad1 = mergeBalls[index].Radius;

    for (int i = 0; i < totalSearch; ++i)
    {
      if (mergeBalls[i].Searched || i == index)
      {
        continue;
      }

      // Squared distances are compared to avoid a square root. Two balls of radius 0.5 connect
      // when their centres are under (0.5 + 0.5) * 1.2 = 1.2 apart, that is, sqrMagnitude under
      // 1.44.
      delta = (mergeBalls[i].Position) - pos1;
      distToCheck = mergeBalls[i].Radius;
      distToCheck += rad1;
      distToCheck *= 1.2f;
      distToCheck *= distToCheck;

      if (delta.sqrMagnitude < distToCheck)
      {
        if (!mergeBalls[i].gameObject.active)
        {
          Utils.LogError("an inactive ball ended up with a collision" + mergeBalls[i].gameObject.name);
        }
        collisionList[totalCollisions] = mergeBalls[i];
        ++totalCollisions;
        mergeBalls[index].Searched = true;
        mergeBalls[i].Searched = true;
        retval += Search(i);
      }
    }
    return retval + 1;
  }

  public int DoSearch(BallTracker mergeWildcards)
  {
    // Reset first so NumCollisions reads 0 after an early return.
    totalCollisions = 0;

    // Own balls are copied into the first totalBalls merged slots, so the start must be one of
    // them. Only the upper bound is checked, so StartSearchID must be set to a non-negative index
    // beforehand.
    if (startSearchIndex >= totalBalls)
    {
      Utils.Log("Start index is greater than the total number of balls " + startSearchIndex);
      return 0;
    }

    // merge the wildcards and the player defined lists
    int next = 0;
    for (int i = 0; i < totalBalls; ++i)
    {
      mergeBalls[next++] = balls[i];
    }
    if (mergeWildcards != null)
    {
      for (int i = 0; i < mergeWildcards.totalBalls; ++i)
      {
        mergeBalls[next++] = mergeWildcards.balls[i];
      }
    }
    totalSearch = next;

    // Search skips balls already marked, so every merged ball starts unmarked.
    for (int i = 0; i < totalSearch; ++i)
    {
      mergeBalls[i].Searched = false;
      mergeBalls[i].SnapshotAndCachePosition();
    }

    // Cleared so entries from a larger earlier search don't remain past NumCollisions.
    for (int i = 0; i < collisionList.Length; ++i)
    {
      collisionList[i] = null;
    }

    // The start ball is always the first entry and counts toward the returned total.
    collisionList[0] = (mergeBalls[startSearchIndex]);
    mergeBalls[startSearchIndex].Searched = true;
    ++totalCollisions;

    Search(startSearchIndex);
    return totalCollisions;
  }
}
