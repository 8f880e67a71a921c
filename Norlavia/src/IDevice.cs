using System;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Device']"
	[Register ("com/norlavia/sdk/interfaces/Device", "", "Norlavia.IDeviceInvoker")]
	public partial interface IDevice : IJavaObject {
		
		/// <summary>
		/// Read-only: only getID is registered for the device, with no matching setter.
		/// </summary>
		string ID {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Device']/method[@name='getID' and count(parameter)=0]"
			[Register ("getID", "()Ljava/lang/String;", "GetGetIDHandler:Norlavia.IDeviceInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// Bound to getName with signature ()Ljava/lang/String;, so the value crosses JNI as a Java
		/// string.
		/// </summary>
		string Name {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Device']/method[@name='getName' and count(parameter)=0]"
			[Register ("getName", "()Ljava/lang/String;", "GetGetNameHandler:Norlavia.IDeviceInvoker, Norlavia.Android")] get;
		}

	}
}
