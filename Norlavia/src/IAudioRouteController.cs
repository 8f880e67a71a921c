/*
 * Declares a Xamarin.Android binding for a Java audio route controller. Routes reads the list of
 * IAudioRoute objects, SetRoute passes one route back to Java, and SetListener attaches the
 * listener for route changes. Each member is tied to a Java method by its name and JNI signature.
 * Calls on a Java instance go through the invoker type named in the Register attribute.
 */
using System.Collections.Generic;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioRouteController']"
	[Register ("com/norlavia/sdk/interfaces/AudioRouteController", "", "Norlavia.IAudioRouteControllerInvoker")]
	public partial interface IAudioRouteController : IJavaObject {
		
		/// <summary>
		/// The Java getter is declared to return java.util.ArrayList, and the binding exposes it as
		/// IList&lt;IAudioRoute&gt;, so each element reaches C# as an IAudioRoute.
		/// </summary>
		IList<IAudioRoute> Routes {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioRouteController']/method[@name='getRoutes' and count(parameter)=0]"
			[Register ("getRoutes", "()Ljava/util/ArrayList;", "GetGetRoutesHandler:Norlavia.IAudioRouteControllerInvoker, Norlavia.Android")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioRouteController']/method[@name='setListener' and count(parameter)=1 and parameter[1][@type='AudioRouteControllerListener']]"
		[Register ("setListener", "(Lcom/norlavia/sdk/interfaces/AudioRouteController$AudioRouteControllerListener;)V", "GetSetListener_Lcom_norlavia_sdk_interfaces_AudioRouteController_AudioRouteControllerListener_Handler:Norlavia.IAudioRouteControllerInvoker, Norlavia.Android")]
		void SetListener (Norlavia.IAudioRouteControllerAudioRouteControllerListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioRouteController']/method[@name='setRoute' and count(parameter)=1 and parameter[1][@type='AudioRoute']]"
		[Register ("setRoute", "(Lcom/norlavia/sdk/interfaces/AudioRoute;)V", "GetSetRoute_Lcom_norlavia_sdk_interfaces_AudioRoute_Handler:Norlavia.IAudioRouteControllerInvoker, Norlavia.Android")]
		void SetRoute (Norlavia.IAudioRoute p0);

	}
}
