/*
 * Exercises MultiStateAnimation step timing and scene-load steps, ScreenManager's display style
 * for a given resolution, and the capacity of the SpriteRender buffer, each test on a fresh engine
 * with time advanced by Engine.RunSeconds.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ScreenAnimationTests
    {
        [Fact]
        public void AnimationRunsItsStepsInOrderAtTheirStartTimes()
        {
            DataTests.FreshEngine();
            GameObject card = new GameObject("Card");
            MultiStateAnimation animation = new GameObject("Animation").AddComponent<MultiStateAnimation>();
            List<string> steps = new List<string>();
            List<float> times = new List<float>();
            // Records each callback's data together with Time.time, to check its order and its
            // firing time.
            EventCallback record = data => { steps.Add((string)data); times.Add(Time.time); };

            // Added out of order, as a step may be; a move lasts, the others happen at once
            animation.AddAnimation(1.0f, new MSA_Callback(record, "last"));
            float moveTime = animation.AddAnimation(0.3f, new MSA_Move(card, Vector3.zero, new Vector3(10, 0, 0), false, 0.4f));
            animation.AddAnimation(0.0f, new MSA_Callback(record, "first"));
            animation.AddAnimation(0.5f, new MSA_Callback(record, "middle"));
            Assert.Equal(0.4f, moveTime);
            animation.BeginAnimation();

            // At 0.6 s the steps at 0 and 0.5 have fired, and the move that runs from 0.3 to 0.7
            // is three quarters done; the range 5 to 8 tolerates easing.
            Engine.RunSeconds(0.6f);
            Assert.Equal(new[] { "first", "middle" }, steps);
            Assert.InRange(card.transform.position.x, 5f, 8f);
            Assert.False(animation.IsAnimationComplete);

            // At 0.9 s the move has ended at x = 10, but the step at 1.0 is still pending, so the
            // animation is not complete.
            Engine.RunSeconds(0.3f);
            Assert.Equal(10f, card.transform.position.x);
            Assert.False(animation.IsAnimationComplete);

            Engine.RunSeconds(0.2f);
            Assert.Equal(new[] { "first", "middle", "last" }, steps);
            Assert.True(animation.IsAnimationComplete);
            float[] starts = { 0.0f, 0.5f, 1.0f };
            // Each callback may fire up to 0.021 s after its start time.
            for (int i = 0; i < starts.Length; i++)
                Assert.InRange(times[i], starts[i], starts[i] + 0.021f);
        }

        [Fact]
        public void SceneLoadStepsLoadTheirScenesAtTheirStartTimes()
        {
            DataTests.FreshEngine();
            foreach (string scene in new[] { "first", "second", "third" })
                Engine.RegisterScene(scene, () => { });
            Engine.LoadScene("first");
            MultiStateAnimation animation = new GameObject("Animation").AddComponent<MultiStateAnimation>();
            // Without DontDestroyOnLoad, loading "second" would destroy the animation before it
            // could load "third".
            Object.DontDestroyOnLoad(animation.gameObject);
            animation.AddAnimation(0.5f, new MSA_LoadScene("second"));
            animation.AddAnimation(1.0f, new MSA_LoadSceneAsync("third"));
            animation.BeginAnimation();

            // At 0.4 s the load at 0.5 has not happened; at 0.6 s it has, and at 1.1 s the async
            // load started at 1.0 has finished.
            Engine.RunSeconds(0.4f);
            Assert.Equal("first", Application.loadedLevelName);
            Engine.RunSeconds(0.2f);
            Assert.Equal("second", Application.loadedLevelName);
            Engine.RunSeconds(0.5f);
            Assert.Equal("third", Application.loadedLevelName);
        }

        [Fact]
        public void DisplayStyleFollowsTheScreenShape()
        {
            DataTests.FreshEngine();
            // 1024 × 768 is 4:3, 1920 × 1080 is 16:9, and 750 × 1334 is taller than wide, so it
            // reads as portrait.
            Screen.SetResolution(1024, 768, true);
            Assert.Equal(ScreenManager.DisplayStyle.Landscape43, ScreenManager.GetDisplayStyle);
            Screen.SetResolution(1920, 1080, true);
            Assert.Equal(ScreenManager.DisplayStyle.Landscape169, ScreenManager.GetDisplayStyle);
            Assert.True(ScreenManager.Instance.IsLandscape);
            Screen.SetResolution(750, 1334, true);
            Assert.Equal(ScreenManager.DisplayStyle.Portrait169, ScreenManager.GetDisplayStyle);
            Assert.False(ScreenManager.Instance.IsLandscape);
            // The resolution is process-wide, so it is set back to 1024 × 768.
            Screen.SetResolution(1024, 768, true);
        }

        [Fact]
        public void SpritesAndLinesAreDrawnWhileTheyFitAndRefusedWhenTheBufferIsFull()
        {
            DataTests.FreshEngine();
            GameObject go = new GameObject("Sprites");
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            SpriteRender sprites = go.AddComponent<SpriteRender>();
            // A capacity of 3: the line segment and the two sprites fill it.
            sprites.Setup(3);
            Rect uv = new Rect(0, 0, 1, 1);

            // a line of two points is one segment
            Vector3[] line = { Vector3.zero, new Vector3(4, 0, 0) };
            Assert.True(sprites.DrawLine(ref line, 1, ref uv));
            Assert.True(sprites.AddSpriteRotated(0, 0, 0, 1, 0, ref uv));
            Assert.True(sprites.AddSpriteRotated(0, 0, 0, 1, 1, 0, ref uv, Color.white));
            // A fourth item is refused once the buffer is full.
            Assert.False(sprites.AddSpriteRotated(0, 0, 0, 1, 0, ref uv));
            sprites.FinalizeSprite();
            // The third vertex is expected to carry the segment's far end, x = 4.
            Assert.Equal(4f, go.GetComponent<MeshFilter>().sharedMesh.vertices[2].x, 3);
        }
    }
}
