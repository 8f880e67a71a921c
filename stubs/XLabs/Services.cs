// Stand-in for XLabs.Platform.Services (XLabs): the service interfaces the app resolves; Android implements them.
namespace XLabs.Platform.Services
{
	public enum NetworkStatus
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaWiFiNetwork
	}

	public interface INetwork
	{
		NetworkStatus InternetConnectionStatus();
	}

	public interface ITextToSpeechService
	{
		void Speak(string pText, string pLanguage);
	}

	public interface ISecureStorage
	{
	}
}

namespace XLabs.Platform.Services.Email
{
	public interface IEmailService
	{
	}
}

namespace XLabs.Platform.Services.Media
{
	public interface IMediaPicker
	{
		bool IsCameraAvailable { get; }
		System.Threading.Tasks.Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options);
		System.Threading.Tasks.Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options);
	}

	public enum CameraDevice
	{
		Rear,
		Front
	}

	public class CameraMediaStorageOptions
	{
		public CameraDevice DefaultCamera { get; set; }
	}

	/// <summary>A picked or taken picture: its path and a new stream over it on each read of Source.</summary>
	public sealed class MediaFile
	{
		readonly System.Func<System.IO.Stream> _StreamGetter;

		public MediaFile(string path, System.Func<System.IO.Stream> streamGetter)
		{
			Path = path;
			_StreamGetter = streamGetter;
		}

		public string Path { get; private set; }

		public System.IO.Stream Source
		{
			get { return _StreamGetter(); }
		}
	}
}
