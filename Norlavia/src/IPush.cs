/*
 * Binds the Java Push interface. send, subscribe and unsubscribe all return void and take an
 * INorlaViaSdkResultListener as their last argument, so a caller gets an outcome only through that
 * listener's OnResult and never through a return value.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Norlavia {
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/Push", "", "Norlavia.IPushInvoker")]
	public interface IPush : IJavaObject {
		
		[Register ("send", "(Lcom/norlavia/sdk/api/PushNotificationMessage;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetSend_Lcom_norlavia_sdk_api_PushNotificationMessage_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IPushInvoker, Norlavia.Android")]
		void Send (global::Norlavia.PushNotificationMessage p0, global::Norlavia.INorlaViaSdkResultListener p1);
		
		/// <summary>
		/// Subscribe and Unsubscribe have identical JNI signatures: two java.lang.String values,
		/// then the listener. Their connector names differ only by method name, so each must follow
		/// its own Java method.
		/// </summary>
		[Register ("subscribe", "(Ljava/lang/String;Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetSubscribe_Ljava_lang_String_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IPushInvoker, Norlavia.Android")]
		void Subscribe (string p0, string p1, global::Norlavia.INorlaViaSdkResultListener p2);
		
		[Register ("unsubscribe", "(Ljava/lang/String;Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetUnsubscribe_Ljava_lang_String_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IPushInvoker, Norlavia.Android")]
		void Unsubscribe (string p0, string p1, global::Norlavia.INorlaViaSdkResultListener p2);
		
	}
}
