// Stand-in for UnityEngine (Unity is not rebuilt here): the bridge to Android's Java classes and Handheld.
// This machine is no Android device: no Java class or object is reached, so static fields and calls that
// return an object give null, calls without a result do nothing, and Handheld does not vibrate.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public T Call<T>(string methodName, params object[] args) => default;

		public void Call(string methodName, params object[] args) { }

		public T GetStatic<T>(string fieldName) => default;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}
}
