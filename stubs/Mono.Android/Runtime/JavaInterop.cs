// Stand-in for the Java.Interop helpers and the few java.* types the generated binding names.
using System;
using Android.Runtime;

namespace Java.Interop
{
	/// <summary>Keeps one implementor per event source, made on the first handler and dropped with the last.</summary>
	public static class EventHelper
	{
		public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
			where TImplementor : Java.Lang.Object, TInterface
		{
			TImplementor lImplementor = implementor?.Target as TImplementor;
			if (lImplementor == null) {
				lImplementor = creator();
				implementor = new WeakReference(lImplementor, true);
				setListener(lImplementor);
			}
			add(lImplementor);
		}

		public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
			where TImplementor : Java.Lang.Object, TInterface
		{
			TImplementor lImplementor = implementor?.Target as TImplementor;
			if (lImplementor == null)
				return;
			remove(lImplementor);
			if (empty(lImplementor)) {
				unsetListener(lImplementor);
				implementor = null;
			}
		}
	}
}

namespace Java.Util
{
	/// <summary>
	/// Only the handle constructor is present here, while the bound Java.Util.Hashtable also has
	/// public constructors and the map methods.
	/// </summary>
	[Register("java/util/Hashtable", DoNotGenerateAcw = true)]
	public class Hashtable : Java.Lang.Object
	{
		protected Hashtable(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}
}

namespace Java.Nio
{
	/// <summary>
	/// Only the handle constructor is present here, while the bound Java.Nio.ByteBuffer also has
	/// Allocate, Wrap and the get and put methods.
	/// </summary>
	[Register("java/nio/ByteBuffer", DoNotGenerateAcw = true)]
	public abstract class ByteBuffer : Java.Lang.Object
	{
		protected ByteBuffer(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}
}

namespace Java.Interop
{
	/// <summary>Which managed type stands for a Java class, from the packages the bindings register.</summary>
	public static class TypeManager
	{
		static readonly System.Collections.Generic.Dictionary<string, Converter<string, Type>> _Packages = new System.Collections.Generic.Dictionary<string, Converter<string, Type>>();

		public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
		{
			lock (_Packages) {
				for (int i = 0; i < packages.Length; i++)
					_Packages[packages[i]] = lookups[i];
			}
		}

		public static string LookupTypeMapping(string[] mappings, string javaType)
		{
			foreach (string lMapping in mappings) {
				int lColon = lMapping.IndexOf(':');
				if (lMapping.Substring(0, lColon) == javaType)
					return lMapping.Substring(lColon + 1).Replace('/', '+');
			}
			return null;
		}

		internal static Type GetJavaToManagedType(string javaClass)
		{
			int lSlash = javaClass.LastIndexOf('/');
			Converter<string, Type> lLookup = null;
			lock (_Packages) {
				if (lSlash > 0)
					_Packages.TryGetValue(javaClass.Substring(0, lSlash), out lLookup);
			}
			return lLookup?.Invoke(javaClass);
		}
	}
}
