using System;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioRoute']"
	[Register ("com/norlavia/sdk/interfaces/AudioRoute", "", "Norlavia.IAudioRouteInvoker")]
	public partial interface IAudioRoute : IJavaObject {
		
		/// <summary>
		/// Bound to the Java isActive method with signature ()Z; there is no setter, so a route is
		/// made active through the route controller's SetRoute.
		/// </summary>
		bool IsActive {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioRoute']/method[@name='isActive' and count(parameter)=0]"
			[Register ("isActive", "()Z", "GetIsActiveHandler:Norlavia.IAudioRouteInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// Read-only name string returned by getName.
		/// </summary>
		string Name {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioRoute']/method[@name='getName' and count(parameter)=0]"
			[Register ("getName", "()Ljava/lang/String;", "GetGetNameHandler:Norlavia.IAudioRouteInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// The route id is a 32-bit Java int, signature ()I, exposed as a C# int.
		/// </summary>
		int RouteId {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioRoute']/method[@name='getRouteId' and count(parameter)=0]"
			[Register ("getRouteId", "()I", "GetGetRouteIdHandler:Norlavia.IAudioRouteInvoker, Norlavia.Android")] get;
		}

	}
}
