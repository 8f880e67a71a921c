// Stand-in for XLabs.Platform.Mvvm.IXFormsApp (XLabs): the application life-cycle events the app listens to.
using System;
using XLabs.Enums;

namespace XLabs.Platform.Mvvm
{
	public interface IXFormsApp
	{
		event EventHandler Closing;
		event EventHandler Error;
		event EventHandler Initialize;
		event EventHandler Resumed;
		event EventHandler Startup;
		event EventHandler Suspended;
		event EventHandler<EventArgs<Orientation>> Rotation;
	}

	public interface IXFormsApp<T> : IXFormsApp
	{
		T AppContext { get; set; }
	}
}
