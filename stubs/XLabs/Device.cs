// Stand-in for XLabs.Platform.Device (XLabs): the device, display and battery the app reads.
namespace XLabs.Platform.Device
{
	public interface IDevice
	{
		string Id { get; }
		IDisplay Display { get; }
		IBattery Battery { get; }
		string LanguageCode { get; }
	}

	public interface IDisplay
	{
		int Width { get; }
		int Height { get; }
	}

	public interface IBattery
	{
		int Level { get; }
		bool Charging { get; }
	}

	public static class DeviceExtensions
	{
		public static bool IsInPortrait(this IDevice pDevice)
		{
			return pDevice.Display.Height > pDevice.Display.Width;
		}
	}
}
