/*
 * Wraps an SDK video device. If the object is not an IVideoDevice, every property throws. IsFront
 * matches "front" in the name, ignoring case.
 */
using Norlavia;
using System;

namespace Dementia.Messenger
{
	public class NorlaviaCamera
	{
		private IVideoDevice mDevice;

		internal NorlaviaCamera(object device)
		{
			mDevice = device as IVideoDevice;
		}

		internal IVideoDevice Device
		{
			get { return mDevice; }
		}

		public string Id
		{
			get { return mDevice.ID; }
		}

		public string Name
		{
			get { return mDevice.Name; }
		}

		public bool IsFront
		{
			get { return mDevice.Name.ToLower().Contains("front"); }
		}
	}
}
