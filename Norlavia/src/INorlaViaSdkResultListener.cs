/*
 * Binds the Java norlaViaSdkResultListener interface. Its single void onResult callback receives
 * an INorlaViaSdkResult, and IPush takes this listener as the last argument of send, subscribe and
 * unsubscribe.
 */
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Norlavia {
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/norlaViaSdkResultListener", "", "Norlavia.INorlaViaSdkResultListenerInvoker")]
	public interface INorlaViaSdkResultListener : IJavaObject {
		
		[Register ("onResult", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResult;)V", "GetOnResult_Lcom_norlavia_sdk_interfaces_norlaViaSdkResult_Handler:Norlavia.INorlaViaSdkResultListenerInvoker, Norlavia.Android")]
		void OnResult (global::Norlavia.INorlaViaSdkResult p0);
		
	}
}
