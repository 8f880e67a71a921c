/*
 * Binds the Java PluginFactory interface with one method, createPluginInstance. Its JNI signature
 * ()J maps a Java long to a C# long.
 */
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Norlavia {
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/PluginFactory", "", "Norlavia.IPluginFactoryInvoker")]
	public interface IPluginFactory : IJavaObject {
		
		[Register ("createPluginInstance", "()J", "GetCreatePluginInstanceHandler:Norlavia.IPluginFactoryInvoker, Norlavia.Android")]
		long CreatePluginInstance ();
		
	}
}
