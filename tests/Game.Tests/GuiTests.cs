/*
 * Builds small GUI scenes with the Kit helpers on a fresh engine and drives them through engine
 * frames, key states and direct input calls. Key holds a key for one frame and releases it in the
 * next. NewScrollArea builds a page with a mesh collider and a ScrollArea, next to a render target
 * manager and a GUI manager, and the scroll tests use it.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The GUI widgets under the menus and the statistics screen (F3): buttons, rows, scroll areas and gestures.
    public class GuiTests
    {
        private static void Key(KeyCode key)
        {
            Engine.SetKey(key, true);
            Engine.Frame();
            Engine.SetKey(key, false);
            Engine.Frame();
        }

        // A scroll area drawing through its own camera, as the statistics page.
        private static ScrollArea NewScrollArea()
        {
            Kit.Obj("RenderTargetManager").AddComponent<BRAVONORRenderTargetManager>();
            Kit.Obj("GUI").AddComponent<GuiManager>();
            GameObject page = Kit.Quad("Page", null, Vector3.zero, new Vector2(4, 6), Kit.GuiLayer, false);
            // The page stays inactive while its collider and ScrollArea are added and
            // virtualWindow is set, so the area wakes with all of them in place.
            page.SetActive(false);
            page.AddComponent<MeshCollider>().sharedMesh = page.GetComponent<MeshFilter>().sharedMesh;
            ScrollArea area = page.AddComponent<ScrollArea>();
            area.virtualWindow = true;
            page.SetActive(true);
            return area;
        }

        [Fact]
        public void AButtonsKeyActsOnlyWhileTheButtonIsActiveAndShown()
        {
            DataTests.FreshEngine();
            ExitButton button = Kit.Button<ExitButton>("ExitButton", null, Vector3.zero, new Vector2(3, 0.8f));
            button.RespondToKeyPress = KeyCode.Q;
            // Q must quit only while the button is both active and visible. The two failing cases
            // run before the passing one because, once quitRequested is set, Quit does nothing
            // more and the flag stays set.
            Engine.Frame();

            button.IsActive = false;
            Key(KeyCode.Q);
            Assert.False(Engine.QuitRequested);
            button.IsActive = true;
            button.SetVisibility(false);
            Key(KeyCode.Q);
            Assert.False(Engine.QuitRequested);
            button.SetVisibility(true);
            Key(KeyCode.Q);
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void ARightAnchoredRowEndsAtItsAnchorAndKeepsItsItemsMinimumWidth()
        {
            DataTests.FreshEngine();
            GameObject row = Kit.Obj("Row", null, new Vector3(10, 0, 0));
            AutoAlign align = row.AddComponent<AutoAlign>();
            align.horizontalAnchor = AutoAlign.HAnchor.Right;
            align.space = AutoAlign.Spacing.FixedWidth;
            GameObject[] items = { Kit.Quad("A", row, Vector3.zero, new Vector2(2, 1), Kit.GuiLayer, false),
                Kit.Quad("B", row, Vector3.zero, new Vector2(2, 1), Kit.GuiLayer, false) };

            // Anchored right at x 10, with two items 2 wide and fixed spacing, the row spans 10 -
            // 2 - 2 = 6 to 10.
            align.AlignDyanmicObjects(ref items);
            Assert.Equal(6f, align.RenderBounds.min.x, 3);
            Assert.Equal(10f, align.RenderBounds.max.x, 3);

            // A minimum width of 3 widens each item, so the row spans 10 - 3 - 3 = 4 to 10 and
            // keeps its right end at the anchor.
            align.minWidth = 3;
            align.AlignDyanmicObjects(ref items);
            Assert.Equal(4f, align.RenderBounds.min.x, 3);
            Assert.Equal(10f, align.RenderBounds.max.x, 3);
        }

        [Fact]
        public void ATwoFingerScrollIsMeasuredInInchesOfTheScreen()
        {
            DataTests.FreshEngine();
            GestureUtils.Touch[] touches = { new GestureUtils.Touch(new Vector2(100, 100), new Vector2(0, 96), true),
                new GestureUtils.Touch(new Vector2(200, 100), new Vector2(0, 96), true) };

            // 96 pixels on the 96 dpi screen
            Assert.True(GestureUtils.GetGesture(touches, out GestureUtils.GestureResult[] results));
            // Both fingers move the same way along y, which must read as a vertical scroll. One
            // inch of movement gives a scale of 1.
            Assert.Equal(GestureUtils.Gesture.ScrollVertical, results[0].gesture);
            Assert.Equal(1f, results[0].scale, 3);
        }

        [Fact]
        public void ATapOnAScrollAreaWithMomentumIsReleased()
        {
            DataTests.FreshEngine();
            ScrollArea area = NewScrollArea();
            area.useMomentum = true;
            int released = 0;
            area.ReleasedEvent += () => released++;

            // A press followed at once by a release, with no move between them, must raise
            // ReleasedEvent exactly once, even with momentum on.
            area.OnInputPress();
            area.OnInputRelease(true);
            Assert.Equal(1, released);
        }

        [Fact]
        public void AListShorterThanTheViewDoesNotScrollAndATallerOneStartsAtItsTop()
        {
            DataTests.FreshEngine();
            ScrollArea area = NewScrollArea();
            AutoAlign list = Kit.Obj("List").AddComponent<AutoAlign>();
            // The view height is twice the orthographic size of the area's own camera.
            float view = area.CameraActor.GetComponent<Camera>().orthographicSize * 2;

            // A list three quarters of the view tall leaves nothing to scroll, so the camera's
            // start and end positions must coincide.
            list.layoutBounds = new Bounds(Vector3.zero, new Vector3(8, view * 0.75f, 0));
            area.CalculateScrollRange(list);
            Assert.False(area.IsScrollable);
            Assert.Equal(area.CameraActor.startPos, area.CameraActor.endPos);

            // A list one and a half views tall must scroll, with the start above the end, so the
            // list is first seen from its top.
            list.layoutBounds = new Bounds(Vector3.zero, new Vector3(8, view * 1.5f, 0));
            area.CalculateScrollRange(list);
            Assert.True(area.IsScrollable);
            Assert.True(area.CameraActor.startPos.y > area.CameraActor.endPos.y);
        }
    }
}
