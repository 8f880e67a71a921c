// Stand-in for XLabs.Platform's Android services (XLabs): e-mail, media picker, secure storage, and speech through Android's TextToSpeech.
using Android.Speech.Tts;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Email;
using XLabs.Platform.Services.Media;

namespace XLabs.Platform.Services
{
	public class TextToSpeechService : Java.Lang.Object, ITextToSpeechService, TextToSpeech.IOnInitListener
	{
		TextToSpeech _Speaker;
		string _Text;

		// The engine speaks once it is ready; until then the latest text waits.
		public void Speak(string pText, string pLanguage)
		{
			_Text = pText;
			if (_Speaker == null)
				_Speaker = new TextToSpeech(Xamarin.Forms.Forms.Context, this, null);
			else
				_Speaker.Speak(pText, QueueMode.Flush, null);
		}

		public void OnInit(OperationResult pStatus)
		{
			if (pStatus == OperationResult.Success)
				_Speaker.Speak(_Text, QueueMode.Flush, null);
		}
	}

	public class KeyVaultStorage : ISecureStorage
	{
		public KeyVaultStorage(char[] pPassword) { }
	}
}

namespace XLabs.Platform.Services.Email
{
	public class EmailService : IEmailService
	{
	}
}

namespace XLabs.Platform.Services.Media
{
	/// <summary>
	/// Camera and gallery: no picture unless a test hands one in (a file path in Pictures).
	/// </summary>
	public class MediaPicker : IMediaPicker
	{
		public static readonly System.Collections.Generic.Queue<string> Pictures = new System.Collections.Generic.Queue<string>();

		public bool IsCameraAvailable
		{
			get { return true; }
		}

		public System.Threading.Tasks.Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options)
		{
			return SelectPhotoAsync(options);
		}

		public System.Threading.Tasks.Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options)
		{
			string lPath;
			lock (Pictures)
			{
				lPath = Pictures.Count > 0 ? Pictures.Dequeue() : null;
			}
			return System.Threading.Tasks.Task.FromResult(lPath == null ? null : new MediaFile(lPath, () => System.IO.File.OpenRead(lPath)));
		}
	}
}
