/*
 * Delegate types for change notifications. Each carries the new value: text, an int index, a bool,
 * a time span, an object, an image path with its ImageSource, or a date. One more delegate follows
 * the usual event signature of sender plus RxBoolEventArgs.
 */
using System;
using XLabs.Forms.Controls;
using XLabs.Platform.Device;
using Xamarin.Forms;

namespace Dementia
{
    #region RxObservable Event Handlers

    public delegate void RxTextChangedHandler(string pText);
    public delegate void RxIntChangedHandler(int pIndex);
    public delegate void RxBoolChangedHandler(bool pBool);
    public delegate void RxTimeChangedHandler(TimeSpan pTime);
    public delegate void RxObjectChangedHandler(object pSource);
    public delegate void RxImageChangedHandler(string pPath, ImageSource pSource);
    public delegate void RxDateChangedHandler(DateTime pDate);

    /// <summary>
    /// Has the standard sender-plus-args shape, so it can back a C# event.
    /// </summary>
    public delegate void RxBoolEventHandler(Object sender, RxBoolEventArgs e);
    #endregion
}
