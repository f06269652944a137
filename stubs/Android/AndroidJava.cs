// Stand-in for Unity's Android JNI bridge: there is no device here. It answers the calls the game makes,
// from this machine: the activity and its content resolver are objects, "android_id" is the machine's name,
// and the game's own Java helper reports this machine's network state.
using System;
using System.Net.NetworkInformation;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		/// <summary>Stand-in only: a test may fix the network state; null asks the machine.</summary>
		public static bool? connectivity;

		protected readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public T Call<T>(string methodName, params object[] args)
		{
			return Answer<T>(methodName, args);
		}

		protected T Answer<T>(string member, object[] args)
		{
			object answer = null;
			if (typeof(T) == typeof(AndroidJavaObject))
				answer = new AndroidJavaObject(member);
			else if (member == "hasInternetConnectivity")
				answer = connectivity ?? NetworkInterface.GetIsNetworkAvailable();
			else if (member == "getString" && args.Length > 1 && "android_id".Equals(args[1]))
				answer = Environment.MachineName;
			return answer is T ? (T)answer : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, new object[0]); }

		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
	}
}
