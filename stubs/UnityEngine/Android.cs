// Stands in for the Unity engine: the Android JNI bridge, only as ManualPathFinder names it; its branch runs on Android only, never here.
using System;

namespace UnityEngine
{
#pragma warning disable CS8981
	public struct jvalue
	{
	}

	public static class AndroidJNI
	{
		public static IntPtr FindClass(string name) { throw new PlatformNotSupportedException(); }
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { throw new PlatformNotSupportedException(); }
		public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { throw new PlatformNotSupportedException(); }
	}

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { throw new PlatformNotSupportedException(); }
		public static jvalue[] CreateJNIArgArray(object[] args) { throw new PlatformNotSupportedException(); }
	}

	/// <summary>
	/// Constructing, calling and reading throw PlatformNotSupportedException here, and Dispose does
	/// nothing, unlike Unity on Android, where these reach Java objects.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { throw new PlatformNotSupportedException(); }
		public T Call<T>(string methodName, params object[] args) { throw new PlatformNotSupportedException(); }
		public T GetStatic<T>(string fieldName) { throw new PlatformNotSupportedException(); }
		public IntPtr GetRawObject() { throw new PlatformNotSupportedException(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
