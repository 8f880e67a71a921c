using System;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.api']/interface[@name='LoggerListener']"
	[Register ("com/norlavia/sdk/api/LoggerListener", "", "Norlavia.ILoggerListenerInvoker")]
	public partial interface ILoggerListener : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/interface[@name='LoggerListener']/method[@name='OnLog' and count(parameter)=3 and parameter[1][@type='LoggerListener.LogLevel'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String']]"
		[Register ("OnLog", "(Lcom/norlavia/sdk/api/LoggerListener$LogLevel;Ljava/lang/String;Ljava/lang/String;)V", "GetOnLog_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Ljava_lang_String_Ljava_lang_String_Handler:Norlavia.ILoggerListenerInvoker, Norlavia.Android")]
		void OnLog (Norlavia.LoggerListenerLogLevel p0, string p1, string p2);

	}
}
