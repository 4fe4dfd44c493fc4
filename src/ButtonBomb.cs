/*
 * Turns the bomb power-up into a button: a press arms a touch effect, and the ball the player then
 * touches becomes the center of a blast. DoBombEffect collects every locked active ball into a
 * reusable array, pushes nearby balls outward while lowering their lock by one level, then melts
 * the touched ball. Each melt marks its ball Searched and schedules DoFrozenSearch after
 * explodeRate seconds, which melts collected, unsearched balls within bombRange, so the blast
 * spreads through clusters of locked balls in timed steps.
 */
using System;
using UnityEngine;

public class ButtonBomb : PushButton
{
  public GameObject backgroundObj;
  public GameObject counterObj;
  public GameObject notificationPrefab;
  public GameObject largeFlame;
  public GameObject smallFlame;
  public float bombRange = 3f;
  public float explodeRate = .25f;
  private int numBomb;
  private BallDescriptor[] balls;
  private Vector3 explosionPoint;
  private int totalballs;
  StoreItem item;

  private void Awake()
  {
    // The button is switched off in Race mode.
    gameObject.SetActive(!(GameState.Instance.PlayMode == GameState.GamePlayMode.Race));
  }


  public override void DoButtonAction()
  {
    if (item != null && item.CanPurchaseItem )
    {
      // No bomb is spent here; DoBombEffect runs only once a ball has been chosen through the
      // touch effect.
      MultiTouchEffect.Instance.BeginCurrentEffect(MultiTouchEffect.TouchEffect.Bomb,
        new MultiTouchEffect.BeginEffectCallback(DoBombEffect));
    }
    Analytics.LogEvent("Game Play", "Use Bomb", string.Empty, -1, false);
    base.DoButtonAction();
  }

  /// Called to update the state of the button
  public override void DoUpdateButtonState()
  {
    // When a store item is found below, its result replaces this one, so the bomb count and the
    // one-second delay only count while no bomb item exists.
    IsActive = GameState.PowerupBombs > 0 && !DropController.Instance.IsGameOver() && Time.timeSinceLevelLoad > 1;

    // check store capabilties
    if (item == null)
    {
      item = Store.Instance.FindStoreItem("bomb");
    }
    if (item != null)
    {
      IsActive = item.CanPurchaseItem && !DropController.Instance.IsGameOver();
    }
    if (!DropController.Instance.IsOkToStartGame)
    {
      IsActive = false;
    }

    // The counter text is rebuilt only when the bomb count changes, with numBomb holding the last
    // count shown.
    if (GameState.PowerupBombs != numBomb)
    {
      counterObj.GetComponent<LocalizeText>().RebuildText();
      numBomb = GameState.PowerupBombs;
    }

    Vector3 localpos = gameObject.transform.localPosition;
    localpos.z = -10.0f;
    gameObject.transform.localPosition = localpos;
    base.DoUpdateButtonState();
  }
  private void TimedSearchCallback(object obj)
  {
    BallDescriptor ball = obj as BallDescriptor;
    if (ball != null)
    {
      DoFrozenSearch(ball);
    }
  }
  private void MeltThisBall(BallDescriptor ball)
  {
    // The chain step runs explodeRate seconds later around this ball; Searched keeps later steps
    // from melting it again.
    LevelState.Instance.AddTimedEvent(explodeRate,new EventCallback(TimedSearchCallback),ball);
    ball.Searched = true;
    Vector3 ballPos = ball.gameObject.transform.position;
    Vector3 toBall = ballPos - explosionPoint;
    toBall.Normalize();
    ball.gameObject.GetComponent<Rigidbody>().velocity = toBall * 15f;
    ballPos = ball.gameObject.transform.position;
    ballPos.z = -1f;
    Utils.InstantiateAsChild(smallFlame, ballPos, BallRenderer.Instance.gameObject);

    // Unlock any locked balls
    if ( ball.IsLocked )
    {
      EffectRenderer.Instance.BeginExplosion( ball.transform.position,20,EffectRenderer.ParticleType.GoldStar );

      // Locked becomes Active and Locked2 becomes Locked; because the Locked test comes first, a
      // Locked2 ball drops only one level per melt.
      if ( ball.State == BallRenderer.BallState.Locked )
        ball.State = BallRenderer.BallState.Active;
      if ( ball.State == BallRenderer.BallState.Locked2 )
        ball.State = BallRenderer.BallState.Locked;

      BRAVONORTutorials.Instance.tutorialUseBomb.IsCompleted = true;
      LevelState.Instance.UnlockCount++;
    }
  }

  private void DoFrozenSearch(BallDescriptor ball)
  {
    Vector3 centerPos = ball.transform.position;
    for (int i = 0; i < totalballs; ++i)
    {
      if (balls[i].Searched)
      {
        continue;
      }
      // With bombRange 3, a collected ball 2.5 units away is melted one step later, while one 3.5
      // away waits until a nearer melted ball reaches it.
      if ((balls[i].transform.position - centerPos).magnitude < bombRange)
      {
        Utils.Log("Melting " + balls[i].gameObject.name + " at " + Time.timeSinceLevelLoad);
        MeltThisBall(balls[i]);
      }
    }
  }
  private void FindLocked(BallDescriptor ball)
  {
    if (ball.IsLocked)
    {
      balls[totalballs] = ball;
      ball.Searched = false;
      ++totalballs;
    }
  }
  private void DoExplosion(BallDescriptor ball)
  {
    Vector3 ballPos = ball.gameObject.transform.position;
    Vector3 toBall = ballPos - explosionPoint;
    float toBallStrength = toBall.magnitude;
    // Balls within 8 units of the blast center are pushed straight away from it at speed 15;
    // farther balls are left alone.
    if (toBallStrength < 8f)
    {
      toBall.Normalize();
      ball.gameObject.GetComponent<Rigidbody>().velocity = toBall * 15f;
      if (ball.IsLocked)
      {
        EffectRenderer.Instance.BeginExplosion( ball.transform.position,20,EffectRenderer.ParticleType.GoldStar );

        if ( ball.State == BallRenderer.BallState.Locked )
          ball.State = BallRenderer.BallState.Active;
        if ( ball.State == BallRenderer.BallState.Locked2 )
          ball.State = BallRenderer.BallState.Locked;

        Statistics.Instance.Incr("Unlocked", 1);
        BRAVONORMissions.Bomb5Locks.Incr();
        BRAVONORMissions.Bomb10Locks.Incr();
        BRAVONORMissions.Bomb15Locks.Incr();
        BRAVONORMissions.Bomb20Locks.Incr();

        BRAVONORTutorials.Instance.tutorialUseBomb.IsCompleted = true;
        LevelState.Instance.UnlockCount++;
      }
    }
  }
  private void DoBombEffect(BallDescriptor ball)
  {
    if (!DropController.Instance.IsBallOkToZap(ball)) { return; }

    if (balls == null)
    {
      balls = new BallDescriptor[200];
    }
    totalballs = 0;
    explosionPoint = ball.gameObject.transform.position;
    explosionPoint.z = -1f;
    Utils.InstantiateAsChild(largeFlame, explosionPoint, BallRenderer.Instance.gameObject);
    // Locked balls are collected before DoExplosion runs, since DoExplosion lowers lock states and
    // a ball it fully unlocks would otherwise be left out of the chain.
    BallRenderer.Instance.EnumActiveBalls(FindLocked);
    BallRenderer.Instance.EnumActiveBalls(DoExplosion);
    // The touched ball starts the chain; the store item, bomb count and statistics are updated
    // only after the blast is set up.
    MeltThisBall(ball);
    item.PurchaseItem();
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.UseBomb, 1f, AudioManager.AudioPriority.High);
    MultiTouchEffect.Instance.CancelEffect();
    DropController.Instance.IsGameRunning = true;
    GameState.PowerupBombs--;
    Statistics.Instance.Incr("BombUsed", 1);
    Bombadier.Instance.Count++;
    LevelState.Instance.ScoreMultiplier = 1;
    LevelState.Instance.UsedPowerUp = true;
    BRAVONORMissions.UseBomb.ProgressCount++;
  }
}
