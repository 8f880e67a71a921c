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
	}
}
