// Stand-in for the Flurry analytics plug-in, which is not rebuilt here: an event is written to a
// line of output.
using UnityEngine;

namespace Analytics
{
	public class MonoSingleton<T> where T : new()
	{
		public static T Instance { get; } = new T ();
	}

	public class Flurry : MonoSingleton<Flurry>
	{
		public void LogEvent (string eventName) => Debug.Log ("event: " + eventName);
	}
}
