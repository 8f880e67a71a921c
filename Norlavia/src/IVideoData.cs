/*
 * Binds the Java VideoData interface. It has getters for color format, width, height, data length
 * and plane count, plus GetData and two per-plane lookups that take an int index.
 */
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Norlavia {
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/VideoData", "", "Norlavia.IVideoDataInvoker")]
	public interface IVideoData : IJavaObject {
		global::Norlavia.ColorFormat ColorFormat {
			[Register ("getColorFormat", "()Lcom/norlavia/sdk/interfaces/ColorFormat;", "GetGetColorFormatHandler:Norlavia.IVideoDataInvoker, Norlavia.Android")] get;
		}

		int DataLength {
			[Register ("getDataLength", "()I", "GetGetDataLengthHandler:Norlavia.IVideoDataInvoker, Norlavia.Android")] get;
		}

		int Height {
			[Register ("getHeight", "()I", "GetGetHeightHandler:Norlavia.IVideoDataInvoker, Norlavia.Android")] get;
		}

		int PlanesCount {
			[Register ("getPlanesCount", "()I", "GetGetPlanesCountHandler:Norlavia.IVideoDataInvoker, Norlavia.Android")] get;
		}

		int Width {
			[Register ("getWidth", "()I", "GetGetWidthHandler:Norlavia.IVideoDataInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// The signature ()[B returns a Java byte array, which is surfaced as a C# byte[].
		/// </summary>
		[Register ("getData", "()[B", "GetGetDataHandler:Norlavia.IVideoDataInvoker, Norlavia.Android")]
		byte[] GetData ();
		
		/// <summary>
		/// GetPlane and GetPlanePitch take a Java int index and return an int. Nothing in this
		/// interface checks that index against PlanesCount.
		/// </summary>
		[Register ("getPlane", "(I)I", "GetGetPlane_IHandler:Norlavia.IVideoDataInvoker, Norlavia.Android")]
		int GetPlane (int p0);
		
		[Register ("getPlanePitch", "(I)I", "GetGetPlanePitch_IHandler:Norlavia.IVideoDataInvoker, Norlavia.Android")]
		int GetPlanePitch (int p0);
		
	}
}
