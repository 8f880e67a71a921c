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
	public class MediaPicker : IMediaPicker
	{
	}
}
