/*
 * Packs six values into an EventArgs subclass: the constructor copies each argument into its
 * matching private field, and read-only getters P0 through P5 return them, so nothing changes
 * after construction.
 */
using System;

namespace Norlavia
{
	public class CameraStateChangedEventArgs: EventArgs
	{
		private NorlaViaCamera.NorlaViaCameraState p0;
		private string p1;
		private int p2;
		private int p3;
		private int p4;
		private Sdk_error p5;

	    /// <summary>
	    /// Arguments are not checked; a null p1 is kept and returned as null.
	    /// </summary>
	    public CameraStateChangedEventArgs (NorlaViaCamera.NorlaViaCameraState p0, string p1, int p2, int p3, int p4, Sdk_error p5)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
			this.p4 = p4;
			this.p5 = p5;
		}

		public NorlaViaCamera.NorlaViaCameraState P0 {
			get {
				return this.p0;
			}
		}

		public string P1 {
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

		public int P4 {
			get {
				return this.p4;
			}
		}

		public Sdk_error P5 {
			get {
				return this.p5;
			}
		}
	}
}
