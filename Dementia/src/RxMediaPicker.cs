/*
 * Resolves IMediaPicker once in the constructor, so one must be registered with XLabs' Resolver
 * before an RxMediaPicker is created. Both picking methods turn the XLabs MediaFile into the
 * Media.Plugin MediaFile type they return.
 */
using System.Threading.Tasks;
using Media.Plugin.Abstractions;
using XLabs.Ioc;
using XLabs.Platform.Services.Media;
using MediaFile = Media.Plugin.Abstractions.MediaFile;

namespace Dementia
{
	/// <summary>
	/// Takes or picks a picture through the registered IMediaPicker. A cancelled pick gives null.
	/// </summary>
	public class RxMediaPicker
	{
		private readonly IMediaPicker _Picker;

		public RxMediaPicker()
		{
			_Picker = Resolver.Resolve<IMediaPicker>();
		}

		public bool HasCamera()
		{
			return _Picker.IsCameraAvailable;
		}

		public async Task<MediaFile> TakePicture(bool pFrontCamera = false)
		{
			return ToMediaFile(await _Picker.TakePhotoAsync(new CameraMediaStorageOptions() { DefaultCamera = pFrontCamera ? CameraDevice.Front : CameraDevice.Rear }));
		}

		public async Task<MediaFile> SelectPicture()
		{
			return ToMediaFile(await _Picker.SelectPhotoAsync(new CameraMediaStorageOptions()));
		}

		private static MediaFile ToMediaFile(XLabs.Platform.Services.Media.MediaFile pFile)
		{
			// The new file reads its stream through a lambda over pFile.Source, so the XLabs file
			// must stay usable while the result is read.
			return pFile == null ? null : new MediaFile(pFile.Path, () => pFile.Source);
		}
	}
}
