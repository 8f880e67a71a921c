/*
 * Holds a bool and an Sdk_error for an event; the constructor stores both, and getters P0 and P1
 * return them.
 */
using System;

namespace Norlavia
{
	public class TransmitStateChangedEventArgs: EventArgs
	{
		private bool p0;
		private Sdk_error p1;

	    public TransmitStateChangedEventArgs (bool p0, Sdk_error p1)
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
