/*
 * Turns Android touch events on a Frame into the start, move and end callbacks of its RxBoardFrame
 * element. Coordinates arrive in native pixels and are scaled into the element's units first. Only
 * Down, Move, Up and Cancel are forwarded.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Dementia.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Dementia.Droid
{
    public class RxBoardFrameRenderer : Xamarin.Forms.Platform.Android.FrameRenderer
    {
        DateTime lastClick = DateTime.Now;

        public RxBoardFrameRenderer()
        {
            this.Touch += (sender, e) =>
            {
                // The cast assumes this renderer is only attached to RxBoardFrame elements.
                var sendingView = (RxBoardFrame)this.Element;
                if (e.Event.Action == global::Android.Views.MotionEventActions.Down)
                { 
                    // Scales pixels to element units: a view 1080 pixels wide for an element 360
                    // wide maps x=540 to 180.
                    float fx = (float)(e.Event.GetX() * sendingView.Width / this.Width);
                    float fy = (float)(e.Event.GetY() * sendingView.Height / this.Height);
                    sendingView.OnTouchedStartAction((double)fx, (double)fy);
                    lastClick = DateTime.Now;
                }
                else if (e.Event.Action == global::Android.Views.MotionEventActions.Cancel)
                {
                    float fx = (float)(e.Event.GetX() * sendingView.Width / this.Width);
                    float fy = (float)(e.Event.GetY() * sendingView.Height / this.Height);
                    sendingView.OnTouchedEndAction(true, fx, fy);
                    lastClick = DateTime.Now;
                }
                else if (e.Event.Action == global::Android.Views.MotionEventActions.Up)
                {
                    float fx = (float)(e.Event.GetX() * sendingView.Width / this.Width);
                    float fy = (float)(e.Event.GetY() * sendingView.Height / this.Height);
                    sendingView.OnTouchedEndAction(false, fx, fy);
                    lastClick = DateTime.Now;
                }
                else if (e.Event.Action == global::Android.Views.MotionEventActions.Move)
                {
                    float fx = (float)(e.Event.GetX() * sendingView.Width / this.Width);
                    float fy = (float)(e.Event.GetY() * sendingView.Height / this.Height);
                    sendingView.OnTouchedMoveAction((double)fx, (double)fy);
                    lastClick = DateTime.Now;
                }
            };
            this.ChildViewRemoved += delegate(object sender, global::Android.Views.ViewGroup.ChildViewRemovedEventArgs e)
            {
                // Disposes each native child as soon as it is removed from this view group.
                e.Child.Dispose();
            };
        }
    }
}
