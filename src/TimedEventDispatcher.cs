using UnityEngine;
using System.Collections.Generic;

namespace LANNEVEX
{
	/// <summary>
	/// Runs callbacks once a given amount of level time has passed; events still pending when a level loads are dropped.
	/// Lives on a hidden object of its own that survives level loads.
	/// </summary>
	public class TimedEventDispatcher : MonoBehaviour
	{
		private class LevelEvent
		{
			public float time;
			public System.Action callback;
		}

		private static TimedEventDispatcher instance;

		// in order of the time they are due
		private List<LevelEvent> events = new List<LevelEvent>();

		private static TimedEventDispatcher Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("TimedEventDispatcher");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<TimedEventDispatcher>();
				}
				return instance;
			}
		}

		public static void AddLevelEvent(float time, System.Action callback)
		{
			LevelEvent e = new LevelEvent();
			e.time = Time.timeSinceLevelLoad + time;
			e.callback = callback;

			List<LevelEvent> events = Instance.events;
			int index = events.Count;
			while (index > 0 && events[index - 1].time > e.time)
				--index;
			events.Insert(index, e);
		}

		public static void AddLevelEvent<T>(float time, System.Action<T> callback, T data)
		{
			AddLevelEvent(time, () => callback(data));
		}

		void Update()
		{
			while (events.Count > 0 && events[0].time <= Time.timeSinceLevelLoad)
			{
				LevelEvent e = events[0];
				events.RemoveAt(0);
				e.callback();
			}
		}

		void OnLevelWasLoaded(int level)
		{
			events.Clear();
		}
	}
}

namespace SCGCL
{
	/// <summary>
	/// The same dispatcher under its second name.
	/// </summary>
	public class TimedEventDispatcher : LANNEVEX.TimedEventDispatcher
	{
	}
}
