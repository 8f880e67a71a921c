using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Norlavia {
	/// <summary>
	/// Binds the Java VideoFrame interface, the type passed to IVideoRender.OnProcessVideoFrame.
	/// Every member is a getter. They cover color format, width and height, two rotation angles,
	/// mirror and key-frame flags, frame number, time, and an IVideoData.
	/// </summary>
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/VideoFrame", "", "Norlavia.IVideoFrameInvoker")]
	public interface IVideoFrame : IJavaObject {
		global::Norlavia.ColorFormat ColorFormat {
			[Register ("getColorFormat", "()Lcom/norlavia/sdk/interfaces/ColorFormat;", "GetGetColorFormatHandler:Norlavia.IVideoFrameInvoker, Norlavia.Android")] get;
		}

		global::Norlavia.IVideoData Data {
			[Register ("getData", "()Lcom/norlavia/sdk/interfaces/VideoData;", "GetGetDataHandler:Norlavia.IVideoFrameInvoker, Norlavia.Android")] get;
		}

		int DeviceRotationAngle {
			[Register ("getDeviceRotationAngle", "()I", "GetGetDeviceRotationAngleHandler:Norlavia.IVideoFrameInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// The S in ()S is a Java short, a signed 16-bit value from -32768 to 32767. A Java counter
		/// that passes 32767 wraps to -32768 and arrives here negative.
		/// </summary>
		short FrameNumber {
			[Register ("getFrameNumber", "()S", "GetGetFrameNumberHandler:Norlavia.IVideoFrameInvoker, Norlavia.Android")] get;
		}

		int Height {
			[Register ("getHeight", "()I", "GetGetHeightHandler:Norlavia.IVideoFrameInvoker, Norlavia.Android")] get;
		}

		bool IsKeyFrame {
			[Register ("isKeyFrame", "()Z", "GetIsKeyFrameHandler:Norlavia.IVideoFrameInvoker, Norlavia.Android")] get;
		}

		bool IsMirror {
			[Register ("isMirror", "()Z", "GetIsMirrorHandler:Norlavia.IVideoFrameInvoker, Norlavia.Android")] get;
		}

		int RotationAngle {
			[Register ("getRotationAngle", "()I", "GetGetRotationAngleHandler:Norlavia.IVideoFrameInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// The J in ()J is a Java long, surfaced as a C# long. The signature says nothing about its
		/// unit.
		/// </summary>
		long Time {
			[Register ("getTime", "()J", "GetGetTimeHandler:Norlavia.IVideoFrameInvoker, Norlavia.Android")] get;
		}

		int Width {
			[Register ("getWidth", "()I", "GetGetWidthHandler:Norlavia.IVideoFrameInvoker, Norlavia.Android")] get;
		}

	}
}
