/*
 * Holds a bool and an Sdk_error, set once by the constructor and read back unchanged through
 * getters P0 and P1.
 */
using System;

namespace Norlavia
{
	public class VideoPreviewStateChangedEventArgs: EventArgs
	{
		private bool p0;
		private Sdk_error p1;

		public VideoPreviewStateChangedEventArgs (bool p0, Sdk_error p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		public bool P0 {
			get {
				return this.p0;
			}
		}

		public Sdk_error P1 {
			get {
				return this.p1;
			}
		}
	}
}
