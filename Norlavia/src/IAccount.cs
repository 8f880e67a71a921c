using System;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Account']"
	[Register ("com/norlavia/sdk/interfaces/Account", "", "Norlavia.IAccountInvoker")]
	public partial interface IAccount : IJavaObject {
		
		/// <summary>
		/// Read-only here: only getID is registered, so the account identifier cannot be set
		/// through this interface.
		/// </summary>
		string ID {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Account']/method[@name='getID' and count(parameter)=0]"
			[Register ("getID", "()Ljava/lang/String;", "GetGetIDHandler:Norlavia.IAccountInvoker, Norlavia.Android")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Account']/method[@name='login' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='norlaViaSdkResultListener']]"
		[Register ("login", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetLogin_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IAccountInvoker, Norlavia.Android")]
		void Login (string p0, Norlavia.INorlaViaSdkResultListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Account']/method[@name='logout' and count(parameter)=0]"
		[Register ("logout", "()V", "GetLogoutHandler:Norlavia.IAccountInvoker, Norlavia.Android")]
		void Logout ();

	}
}
