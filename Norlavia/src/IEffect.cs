using System;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Effect']"
	[Register ("com/norlavia/sdk/interfaces/Effect", "", "Norlavia.IEffectInvoker")]
	public partial interface IEffect : IJavaObject {
		
		/// <summary>
		/// All Effect members are read-only string getters; only GetProperty takes an argument.
		/// </summary>
		string Category {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Effect']/method[@name='getCategory' and count(parameter)=0]"
			[Register ("getCategory", "()Ljava/lang/String;", "GetGetCategoryHandler:Norlavia.IEffectInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// Bound to getID; this is the Effect identifier, separate from PurchaseId below.
		/// </summary>
		string ID {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Effect']/method[@name='getID' and count(parameter)=0]"
			[Register ("getID", "()Ljava/lang/String;", "GetGetIDHandler:Norlavia.IEffectInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// Returned as a plain string by getIconUrl, not as a parsed URI type.
		/// </summary>
		string IconUrl {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Effect']/method[@name='getIconUrl' and count(parameter)=0]"
			[Register ("getIconUrl", "()Ljava/lang/String;", "GetGetIconUrlHandler:Norlavia.IEffectInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// Bound to getName with signature ()Ljava/lang/String;.
		/// </summary>
		string Name {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Effect']/method[@name='getName' and count(parameter)=0]"
			[Register ("getName", "()Ljava/lang/String;", "GetGetNameHandler:Norlavia.IEffectInvoker, Norlavia.Android")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Effect']/method[@name='getProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getProperty", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetProperty_Ljava_lang_String_Handler:Norlavia.IEffectInvoker, Norlavia.Android")]
		string GetProperty (string p0);

		/// <summary>
		/// Declared after GetProperty but still a read-only getter, bound to getPurchaseId.
		/// </summary>
		string PurchaseId {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Effect']/method[@name='getPurchaseId' and count(parameter)=0]"
			[Register ("getPurchaseId", "()Ljava/lang/String;", "GetGetPurchaseIdHandler:Norlavia.IEffectInvoker, Norlavia.Android")] get;
		}

	}
}
