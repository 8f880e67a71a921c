/*
 * Packs five values into an EventArgs subclass: the constructor copies each argument into its
 * matching private field, and read-only getters P0 through P4 return them unchanged.
 */
using System;

namespace Norlavia
{
	public class RemoteVideoStateChangedEventArgs: EventArgs
	{
		private string p0;
		private VideoControllerListenerRemoteVideoState p1;
		private int p2;
		private int p3;
		private Sdk_error p4;

		/// <summary>
		/// Nothing is checked here; a null p0 is stored and returned as null.
		/// </summary>
		public RemoteVideoStateChangedEventArgs (string p0, VideoControllerListenerRemoteVideoState p1, int p2, int p3, Sdk_error p4)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
			this.p4 = p4;
		}

		public string P0 {
			get {
				return this.p0;
			}
		}

		public VideoControllerListenerRemoteVideoState P1 {
			get {
				return this.p1;
			}
		}

		public int P2 {
			get {
				return this.p2;
			}
		}

		public int P3 {
			get {
				return this.p3;
			}
		}

		public Sdk_error P4 {
			get {
				return this.p4;
			}
		}
	}
}
