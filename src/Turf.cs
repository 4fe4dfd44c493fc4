using UnityEngine;

namespace LANNEVEX
{
	/// <summary>
	/// Events by type: listeners are added to an event type and called when that type is invoked.
	/// </summary>
	public static class Turf
	{
		public static class Action<TAction>
		{
			private static System.Action listeners;

			public static void AddListener(System.Action listener)
			{
				listeners += listener;
			}

			public static void Invoke()
			{
				if (listeners != null)
					listeners();
			}
		}

		public static class ActionPayload<TAction, TPayload>
		{
			private static System.Action<TPayload> listeners;

			public static void AddListener(System.Action<TPayload> listener)
			{
				listeners += listener;
			}

			public static void Invoke(TPayload payload)
			{
				if (listeners != null)
					listeners(payload);
			}
		}
	}
}
