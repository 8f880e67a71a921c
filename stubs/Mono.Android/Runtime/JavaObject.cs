// Stand-in for Mono.Android's Java object base (Java.Lang.Object) and the Android.Runtime types
// that generated bindings and the app's Android layer use. No Java VM is here: a handle names an
// entry of the stand-in's own handle table (JNIEnv).
using System;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
		public int ApiSince { get; set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
		public bool Conditional;
	}
}

namespace Java.Lang
{
	public partial class Object : Android.Runtime.IJavaObject
	{
		IntPtr _Handle;
		readonly bool _IsPeer;

		/// <summary>A managed peer: the object is its own Java side and gets a handle of its own when Java first needs one.</summary>
		public Object() { _IsPeer = true; }

		/// <summary>A wrapper of the Java object that handle names.</summary>
		public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
		{
			if (handle != IntPtr.Zero)
				SetHandle(handle, transfer);
		}

		public IntPtr Handle {
			get {
				if (_Handle == IntPtr.Zero && _IsPeer)
					_Handle = Android.Runtime.JNIEnv.NewPeerHandle(this);
				return _Handle;
			}
			protected set { _Handle = value; }
		}

		protected virtual IntPtr ThresholdClass { get { return Android.Runtime.JNIEnv.FindClass("java/lang/Object"); } }

		protected virtual Type ThresholdType { get { return typeof(Object); } }

		protected void SetHandle(IntPtr value, Android.Runtime.JniHandleOwnership transfer)
		{
			Handle = value;
			Android.Runtime.JNIEnv.SetPeer(value, this);
		}

		public static T GetObject<T>(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) where T : class, Android.Runtime.IJavaObject
		{
			return (T)Android.Runtime.JNIEnv.GetObject(handle, typeof(T));
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, Android.Runtime.JniHandleOwnership transfer) where T : class, Android.Runtime.IJavaObject
		{
			return GetObject<T>(handle, transfer);
		}

		public static Object GetObject(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
		{
			return GetObject<Object>(handle, transfer);
		}

		/// <summary>A wrapper prints what its Java object's toString() gives.</summary>
		public override string ToString()
		{
			object lJava = _Handle == IntPtr.Zero ? this : Android.Runtime.JNIEnv.FromJniHandle(_Handle);
			return lJava == this || lJava is Object ? base.ToString() : lJava.ToString();
		}

		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

		protected virtual void Dispose(bool disposing)
		{
			Android.Runtime.JNIEnv.RemovePeer(_Handle, this);
		}
	}

	/// <summary>Base of bound Java enums: each constant's wrapper is made once (JNIEnv keeps it).</summary>
	[Android.Runtime.Register("java/lang/Enum", DoNotGenerateAcw = true)]
	public abstract class Enum : Object
	{
		protected Enum() { }
		protected Enum(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	[Android.Runtime.Register("java/lang/Runnable", "", "Java.Lang.IRunnableInvoker")]
	public interface IRunnable : Android.Runtime.IJavaObject
	{
		[Android.Runtime.Register("run", "()V", "GetRunHandler:Java.Lang.IRunnableInvoker, Mono.Android")]
		void Run();
	}
}

namespace Java.Interop
{
	public static class JavaObjectExtensions
	{
		public static TResult JavaCast<TResult>(this Android.Runtime.IJavaObject instance) where TResult : class, Android.Runtime.IJavaObject
		{
			return instance == null ? null : (TResult)Android.Runtime.JNIEnv.GetObject(instance.Handle, typeof(TResult));
		}
	}
}
