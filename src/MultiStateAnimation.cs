using UnityEngine;
using System.Collections.Generic;

// Runs animation steps on a timeline: each step begins at its start time and is processed every frame until it is done.
public class MultiStateAnimation : MonoBehaviour
{
    public class AnimationState
    {
        public MultiStateAnimation controller;

        public AnimationState()
        {
        }

        // Length of the step in seconds; a step without one happens at once.
        public virtual float Duration
        {
            get
            {
                return 0.0f;
            }
        }

        public virtual bool IsAnimationDone
        {
            get
            {
                return true;
            }
        }

        public virtual void BeginAnimation()
        {
        }

        public virtual void ProcessAnimation()
        {
        }

        public virtual void EndAnimation()
        {
        }
    }

    private class TimedState
    {
        public float startTime;
        public AnimationState state;
    }

    private List<TimedState> states = new List<TimedState>();
    private List<AnimationState> activeStates = new List<AnimationState>();
    private Timers.Elapsed timer = new Timers.Elapsed();
    private int nextState;
    private bool running;
    private bool realtime;

    // Changes whenever the timeline restarts or clears, so a step that does either stops the current pass.
    private int version;

    public bool IsRealtimeTimer
    {
        get { return realtime; }
        set { realtime = value; }
    }

    public Timers.TimeSource TimeSource
    {
        get
        {
            return realtime ? Timers.TimeSource.RealTime : Timers.TimeSource.GameTime;
        }
    }

    public bool IsAnimationComplete
    {
        get
        {
            return nextState >= states.Count && activeStates.Count == 0;
        }
    }

    // Adds a step that begins at time seconds after BeginAnimation; returns the step's duration.
    public float AddAnimation(float time, AnimationState state)
    {
        state.controller = this;

        int index = states.Count;
        while (index > 0 && states[index - 1].startTime > time)
            --index;

        TimedState entry = new TimedState();
        entry.startTime = time;
        entry.state = state;
        states.Insert(index, entry);

        return state.Duration;
    }

    public void BeginAnimation()
    {
        ++version;
        activeStates.Clear();
        nextState = 0;
        running = true;
        timer.Source = TimeSource;
        timer.StartTimer();
    }

    public void ResetAnimations()
    {
        ++version;
        states.Clear();
        activeStates.Clear();
        nextState = 0;
        running = false;
    }

    void Update()
    {
        if (!running)
            return;

        int current = version;

        for (int i = 0; i < activeStates.Count; )
        {
            AnimationState state = activeStates[i];
            if (!ProcessState(state, current))
                return;
            if (activeStates.Count > i && activeStates[i] == state)
                ++i;
        }

        float time = timer.ElapsedTime;
        while (nextState < states.Count && states[nextState].startTime <= time)
        {
            AnimationState state = states[nextState++].state;
            activeStates.Add(state);
            state.BeginAnimation();
            if (current != version)
                return;
            if (!ProcessState(state, current))
                return;
        }

        if (IsAnimationComplete)
            running = false;
    }

    // Processes one active step and ends it when it is done; false when the step restarted or cleared the timeline.
    private bool ProcessState(AnimationState state, int current)
    {
        state.ProcessAnimation();
        if (current != version)
            return false;

        if (state.IsAnimationDone)
        {
            activeStates.Remove(state);
            state.EndAnimation();
            if (current != version)
                return false;
        }
        return true;
    }
}
