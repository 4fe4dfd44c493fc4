/*
 * Checks objective, achievement and tutorial rules on the process-wide MissionManager,
 * AchievementManager and TutorialManager instances, so one test's state reaches the next unless it
 * is reset. Missions are added through Add and given out by UpdateActiveMissionList, active but on
 * hold, and count progress only after StartLevel lifts the hold. The assertions fix the order kept
 * in ActiveMissionState, the once-only completion and award, and how the tutorial queue skips
 * items that may not show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MissionTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the constructor's reset runs before every
        /// test against this one shared manager.
        /// </summary>
        private readonly MissionManager missions = MissionManager.Instance;

        // The managers live for the whole process: clear the active list and finish what earlier tests left to give out.
        public MissionTests()
        {
            // A null callback drops any award counter an earlier test registered, so finishing the
            // leftovers below touches none.
            missions.RegisterAwardNotification(null);
            missions.ActiveMissionState = string.Empty;
            // Each leftover is released from hold before its count is set, because the first test
            // shows that progress on a held objective stays 0; MaxCount completes it, and clearing
            // IsActive takes it off the list as the score sheet does.
            for (MissionItem left; (left = missions.GetNextMission()) != null; )
            {
                left.IsActive = true;
                left.IsOnHold = false;
                left.ProgressCount = left.MaxCount;
                left.IsActive = false;
            }
        }

        /// <summary>
        /// Each mission gets its own new Database and Beginner difficulty; dependency must complete
        /// before this one is given out, and completed is called when it reaches max.
        /// </summary>
        private MissionItem Add(string title, int max, MissionItem dependency = null, Action<MissionItem> completed = null)
        {
            return missions.AddMission(new MissionItem(new Database(), title, null, 0, max, MissionItem.DifficultyType.Beginner, dependency, completed));
        }

        // As the level start does: the objectives given out wait no longer.
        private void StartLevel()
        {
            missions.EnumerateActiveMissions(item => { item.IsOnHold = false; return true; });
        }

        [Fact]
        public void ObjectiveCompletesAtItsTargetAndIsAwardedOnce()
        {
            int completed = 0, awarded = 0;
            missions.RegisterAwardNotification(item => awarded++);
            MissionItem coins = Add("rulesCollect50", 50, null, item => completed++);
            missions.UpdateActiveMissionList(3, true);
            Assert.True(coins.IsActive && coins.IsOnHold);

            coins.ProgressCount += 30;
            Assert.Equal(0, coins.ProgressCount);

            StartLevel();
            coins.ProgressCount += 30;
            Assert.Equal(30, coins.ProgressCount);
            Assert.False(coins.IsCompleted);
            Assert.Equal(0, completed + awarded);

            // 30 + 30 would be 60, but the count is expected to stop at the target of 50; the
            // extra Incr on a completed objective changes nothing, and each callback fires exactly
            // once.
            coins.ProgressCount += 30;
            coins.Incr();
            Assert.Equal(50, coins.ProgressCount);
            Assert.True(coins.IsCompleted);
            Assert.Equal(1, completed);
            Assert.Equal(1, awarded);
        }

        [Fact]
        public void ActiveListIsToppedUpToThreeInOrderAfterPrerequisites()
        {
            MissionItem first = Add("rulesFirst", 1);
            MissionItem prerequisite = Add("rulesPrerequisite", 1);
            MissionItem after = Add("rulesAfter", 1, prerequisite);
            Add("rulesThird", 2);
            Add("rulesFourth", 3);

            // Five missions and three slots: rulesAfter is passed over while rulesPrerequisite is
            // unfinished, so rulesThird takes the third slot, and the state lists the titles
            // comma-separated in list order.
            missions.UpdateActiveMissionList(3, true);
            Assert.Equal("rulesFirst,rulesPrerequisite,rulesThird", missions.ActiveMissionState);

            // The score sheet takes the completed ones off and gives out the next
            StartLevel();
            first.Incr();
            prerequisite.Incr();
            first.IsActive = false;
            prerequisite.IsActive = false;
            // The two freed slots are refilled: rulesThird keeps its place, and rulesAfter, now
            // unblocked and added before rulesFourth, comes next.
            missions.UpdateActiveMissionList(3, true);
            Assert.True(after.IsActive && after.IsOnHold);
            string state = missions.ActiveMissionState;
            Assert.Equal("rulesThird,rulesAfter,rulesFourth", state);

            // The save holds the list: read back, it is the same
            missions.ActiveMissionState = string.Empty;
            Assert.Equal(0, missions.GetNumActiveMissions());
            missions.ActiveMissionState = state;
            Assert.Equal(state, missions.ActiveMissionState);
        }

        [Fact]
        public void ProgressiveAchievementIsAwardedWhenItsCountReachesTheTarget()
        {
            GameDB gameDB = DataTests.NewGameDB();
            List<string> awarded = new List<string>(), progress = new List<string>();
            AchievementManager.Instance.RegisterCallbacks(item => awarded.Add(item.Name), item => progress.Add(item.Name));
            // The GUID suffix keeps this name, and the name + "Awarded" key it is saved under,
            // apart from every other achievement.
            string name = "rulesplay3" + Guid.NewGuid().ToString("N");
            AchievementItemProgressive play = new AchievementItemProgressive(name, 3);

            play.Count++;
            play.Count++;
            Assert.False(play.IsAwarded);
            Assert.Equal(new[] { name, name }, progress);
            Assert.Empty(awarded);

            // The third increment awards it; the fourth still counts, to 4, but does not award it
            // again.
            play.Count++;
            play.Count++;
            Assert.True(play.IsAwarded && play.IsRecentlyAwarded);
            Assert.True(gameDB.UserDB.GetBoolValue(name + "Awarded", false));
            Assert.Equal(new[] { name }, awarded);
            Assert.Equal(4, play.Count);
            AchievementManager.Instance.RegisterCallbacks(null, null);
        }

        [Fact]
        public void TutorialManagerMovesPastCompletedItemsAndIsDoneAfterTheLast()
        {
            DataTests.FreshEngine();
            TutorialManager tutorials = TutorialManager.Instance;
            // Completes whatever items are already queued, so the three added below are the only
            // unfinished ones.
            for (tutorials.FindNextItem(); !tutorials.IsDone; tutorials.FindNextItem())
            {
                tutorials.GetCurrent().IsShowing = false;
                tutorials.GetCurrent().IsCompleted = true;
            }

            TutorialItem drop = tutorials.AddTutorialItem(new TutorialItem());
            TutorialItem coins = tutorials.AddTutorialItem(new TutorialItem());
            TutorialItem bomb = tutorials.AddTutorialItem(new TutorialItem());
            // coins may not show yet, so FindNextItem passes over it to drop.
            coins.IsOkToShow = false;

            tutorials.FindNextItem();
            Assert.Same(drop, tutorials.GetCurrent());

            // Shown as DropController does, closed as the pop-up does
            drop.IsShowing = true;
            TutorialNotification popup = new GameObject("Tutorial").AddComponent<TutorialNotification>();
            popup.SetTutorialInfo(drop);
            // While drop is showing, FindNextItem keeps it current; only the pop-up's dismissal
            // marks it completed.
            tutorials.FindNextItem();
            Assert.Same(drop, tutorials.GetCurrent());
            popup.DismissNotification();
            Assert.True(drop.IsCompleted);

            tutorials.FindNextItem();
            Assert.Same(bomb, tutorials.GetCurrent());

            // One that may no longer show closes by itself and waits to show again
            bomb.IsShowing = true;
            popup = new GameObject("Tutorial").AddComponent<TutorialNotification>();
            popup.SetTutorialInfo(bomb);
            bomb.IsOkToShow = false;
            Engine.Frame();
            // Unity's overloaded == reports a destroyed component as null: one frame after
            // IsOkToShow turns false the pop-up is gone, and bomb is left neither showing nor
            // completed.
            Assert.True(popup == null);
            Assert.False(bomb.IsCompleted || bomb.IsShowing);
            bomb.IsOkToShow = true;
            bomb.IsCompleted = true;
            tutorials.FindNextItem();
            Assert.Same(coins, tutorials.GetCurrent());
            coins.IsCompleted = true;
            tutorials.FindNextItem();
            Assert.True(tutorials.IsDone);
            Assert.Null(tutorials.GetCurrent());
        }
    }
}
