/*
 * Runs the fire power-up: a press arms a touch effect, and the ball then touched becomes the
 * center of a blast that thaws frozen balls. DoFireEffect collects every frozen active ball,
 * throws nearby balls up and away and melts the frozen ones within 8 units, then melts the touched
 * ball. Each melt thaws a Frozen ball to Active and schedules DoFrozenSearch after explodeRate
 * seconds, so thawing spreads ball to ball through frozen clusters within bombRange.
 */
using System;
using UnityEngine;

public class ButtonFire : PushButton
{
  public GameObject backgroundObj;
  public GameObject counterObj;
  public GameObject notificationPrefab;
  public GameObject largeFlame;
  public GameObject smallFlame;
  public float bombRange = 3f;
  public float explodeRate = .25f;
  private int numFire;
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
    if ( item != null && item.CanPurchaseItem )
    {
      // Fire is spent only in DoFireEffect, once a ball has been chosen.
      MultiTouchEffect.Instance.BeginCurrentEffect(MultiTouchEffect.TouchEffect.Fire,
        new MultiTouchEffect.BeginEffectCallback(DoFireEffect));
    }
    Analytics.LogEvent("Game Play", "Use Fire", string.Empty, -1, false);
    base.DoButtonAction();
  }

  /// Called to update the state of the button
  public override void DoUpdateButtonState()
  {
    // A found store item overrides this result, dropping the fire count and one-second checks.
    IsActive = GameState.PowerupFire > 0 && !DropController.Instance.IsGameOver() && Time.timeSinceLevelLoad>1;

    // check store capabilties
    if (item == null)
    {
      item = Store.Instance.FindStoreItem("fire");
    }
    if (item != null)
    {
      IsActive = item.CanPurchaseItem && !DropController.Instance.IsGameOver();
    }

    if (!DropController.Instance.IsOkToStartGame)
    {
      IsActive = false;
    }


    if (GameState.PowerupFire != numFire)
    {
      counterObj.GetComponent<LocalizeText>().RebuildText();
      numFire = GameState.PowerupFire;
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
    // Searched is set so no later DoFrozenSearch step melts this ball twice.
    LevelState.Instance.AddTimedEvent(explodeRate,new EventCallback(TimedSearchCallback),ball);
    ball.Searched = true;
    Vector3 pos = ball.gameObject.transform.position;
    pos.z = -1f;
    Utils.InstantiateAsChild(smallFlame, pos, BallRenderer.Instance.gameObject);
    // Only a ball still Frozen counts toward the thaw statistics and missions; melting an already
    // active ball just spreads the chain.
    if (ball.State == BallRenderer.BallState.Frozen)
    {
      BRAVONORTutorials.Instance.tutorialUseFire.IsCompleted = true;
      ball.State = BallRenderer.BallState.Active;
      Statistics.Instance.Incr("Thawed", 1);
      BRAVONORMissions.Fire5Frozen.Incr();
      BRAVONORMissions.Fire10Frozen.Incr();
      BRAVONORMissions.Fire20Frozen.Incr();
      BRAVONORMissions.Fire15Frozen.Incr();
      LevelState.Instance.ThawCount++;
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
      // With bombRange 3, a frozen ball 2 units from the melted one thaws one step later, 0.25
      // seconds with the default explodeRate.
      if ((balls[i].transform.position - centerPos).magnitude < bombRange)
      {
        Utils.Log("Melting " + balls[i].gameObject.name + " at " + Time.timeSinceLevelLoad);
        MeltThisBall(balls[i]);
      }
    }
  }
  private void FindFrozen(BallDescriptor ball)
  {
    if (ball.IsFrozen)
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
    if (toBallStrength < 8f)
    {
      // Inside 4 units the push direction gets two units of up before normalizing: a ball one unit
      // to the right moves along (1,2,0)/√5, about (8.9, 17.9, 0) at speed 20.
      if (toBallStrength < 4f)
      {
        toBall.Normalize();
        toBall += Vector3.up;
        toBall += Vector3.up;
        toBall.Normalize();
        ball.gameObject.GetComponent<Rigidbody>().velocity = toBall * 20f;
      }
      // Frozen balls from 4 up to 8 units away are thawed without being moved.
      if (ball.IsFrozen)
      {
        Utils.Log("Melting ball " + ball.BallIndex);
        MeltThisBall(ball);
      }
    }
  }
  private void DoFireEffect(BallDescriptor ball)
  {
    if (!DropController.Instance.IsBallOkToZap(ball)) { return; }

    if (balls == null)
    {
      balls = new BallDescriptor[200];
    }
    totalballs = 0;
    explosionPoint = ball.gameObject.transform.position;
    explosionPoint.z = -1f;
    Utils.Log("Instantiate large flame at " + ball.RenderPosition);
    Utils.InstantiateAsChild(largeFlame, explosionPoint, BallRenderer.Instance.gameObject);
    // FindFrozen must run before DoExplosion, which thaws balls to Active and would leave them out
    // of the chain list.
    BallRenderer.Instance.EnumActiveBalls(FindFrozen);
    BallRenderer.Instance.EnumActiveBalls(DoExplosion);
    Utils.Log("Lock search returned " + totalballs + " balls locked");
    // Melting the touched ball starts the chain even when it was not frozen.
    MeltThisBall(ball);
    item.PurchaseItem();
    GameAudio.PlaySoundEffect(GameAudio.SoundEffect.UseFire, 1f, AudioManager.AudioPriority.High);
    MultiTouchEffect.Instance.CancelEffect();
    DropController.Instance.IsGameRunning = true;
    GameState.PowerupFire--;
    FireBalls.Instance.Count++;
    Statistics.Instance.Incr("FireUsed", 1);
    LevelState.Instance.ScoreMultiplier = 1;
    LevelState.Instance.UsedPowerUp = true;
    BRAVONORMissions.UseFire.ProgressCount++;
  }
}
