using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Norlavia {
	/// <summary>
	/// The Java type name is lower-camel "norlaViaSdkResult"; the Register string must keep that
	/// exact casing or the type lookup fails.
	/// </summary>
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/norlaViaSdkResult", "", "Norlavia.INorlaViaSdkResultInvoker")]
	public interface INorlaViaSdkResult : IJavaObject {
		string Description {
			[Register ("getDescription", "()Ljava/lang/String;", "GetGetDescriptionHandler:Norlavia.INorlaViaSdkResultInvoker, Norlavia.Android")] get;
		}

		global::Norlavia.Sdk_error Result {
			[Register ("getResult", "()Lcom/norlavia/sdk/api/sdk_error;", "GetGetResultHandler:Norlavia.INorlaViaSdkResultInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// Returns a Java Hashtable, not a .NET dictionary, so its keys and values stay Java
		/// objects.
		/// </summary>
		global::Java.Util.Hashtable UserInfo {
			[Register ("getUserInfo", "()Ljava/util/Hashtable;", "GetGetUserInfoHandler:Norlavia.INorlaViaSdkResultInvoker, Norlavia.Android")] get;
		}

	}
}
