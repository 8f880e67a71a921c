/*
 * Declares a Xamarin.Android binding for a Java object that reports connection figures: two
 * bandwidth values and two packet-loss values, all read-only. Each getter is tied to a Java method
 * by its name and JNI signature. Calls on a Java instance go through the invoker type named in the
 * interface's Register attribute. The interface holds no state of its own.
 */
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatConnectionStatistics']"
	[Register ("com/norlavia/sdk/interfaces/AVChatConnectionStatistics", "", "Norlavia.IAVChatConnectionStatisticsInvoker")]
	public partial interface IAVChatConnectionStatistics : IJavaObject {
		
		/// <summary>
		/// The JNI signature ()D marks a Java double return, which maps directly to a C# double.
		/// </summary>
		double InBoundPacketLoss {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatConnectionStatistics']/method[@name='getInBoundPacketLoss' and count(parameter)=0]"
			[Register ("getInBoundPacketLoss", "()D", "GetGetInBoundPacketLossHandler:Norlavia.IAVChatConnectionStatisticsInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// ()J marks a Java long return, so the value arrives as a 64-bit C# long; the signature
		/// must match the Java declaration for the method lookup to succeed.
		/// </summary>
		long InboundBandwidth {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatConnectionStatistics']/method[@name='getInboundBandwidth' and count(parameter)=0]"
			[Register ("getInboundBandwidth", "()J", "GetGetInboundBandwidthHandler:Norlavia.IAVChatConnectionStatisticsInvoker, Norlavia.Android")] get;
		}

		long OutboundBandwidth {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatConnectionStatistics']/method[@name='getOutboundBandwidth' and count(parameter)=0]"
			[Register ("getOutboundBandwidth", "()J", "GetGetOutboundBandwidthHandler:Norlavia.IAVChatConnectionStatisticsInvoker, Norlavia.Android")] get;
		}

		double OutboundPacketLoss {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatConnectionStatistics']/method[@name='getOutboundPacketLoss' and count(parameter)=0]"
			[Register ("getOutboundPacketLoss", "()D", "GetGetOutboundPacketLossHandler:Norlavia.IAVChatConnectionStatisticsInvoker, Norlavia.Android")] get;
		}

	}
}
