// Stand-in for the Flurry analytics SDK (Analytics.Flurry, FlurryAndroid, MonoSingleton): events go to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
	public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T s_instance;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					s_instance = go.AddComponent<T>();
				}
				return s_instance;
			}
		}
	}

	public sealed class Flurry : MonoSingleton<Flurry>
	{
		public void StartSession(string iosApiKey, string androidApiKey)
		{
			Debug.Log("Flurry: session started");
		}

		public EventRecordStatus LogEvent(string eventName)
		{
			return LogEvent(eventName, null);
		}

		/// <summary>
		/// Only writes the event to the log and always answers Recorded; the real SDK queues the
		/// event to send to Flurry.
		/// </summary>
		public EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			string text = parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray()) + "}";
			Debug.Log("Flurry: event " + eventName + text);
			return EventRecordStatus.Recorded;
		}
	}

	public static class FlurryAndroid
	{
		public static void SetLogEnabled(bool enabled)
		{
			Debug.Log("Flurry: log " + (enabled ? "enabled" : "disabled"));
		}
	}
}
