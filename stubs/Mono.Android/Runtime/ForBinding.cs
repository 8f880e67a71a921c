// Stand-in for the few non-runtime Android and javax types the Norlavia binding names, until the
// Android stand-in holds them (only the members the binding uses; delete each once it exists there).
using System;
using Android.Runtime;

namespace Android.Opengl
{
	[Register("android/opengl/GLSurfaceView", DoNotGenerateAcw = true)]
	public class GLSurfaceView : Android.Views.View
	{
		public GLSurfaceView(Android.Content.Context context) : base(context) { }
		protected GLSurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		[Register("android/opengl/GLSurfaceView$Renderer", "", "")]
		public interface IRenderer : IJavaObject
		{
			void OnDrawFrame(Javax.Microedition.Khronos.Opengles.IGL10 gl);
			void OnSurfaceChanged(Javax.Microedition.Khronos.Opengles.IGL10 gl, int width, int height);
			void OnSurfaceCreated(Javax.Microedition.Khronos.Opengles.IGL10 gl, Javax.Microedition.Khronos.Egl.EGLConfig config);
		}
	}
}

namespace Javax.Microedition.Khronos.Opengles
{
	[Register("javax/microedition/khronos/opengles/GL10", "", "")]
	public interface IGL10 : IJavaObject
	{
	}
}

namespace Javax.Microedition.Khronos.Egl
{
	[Register("javax/microedition/khronos/egl/EGLConfig", DoNotGenerateAcw = true)]
	public abstract class EGLConfig : Java.Lang.Object
	{
		protected EGLConfig(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}
}
