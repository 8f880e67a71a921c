/*
 * Native drawing surface for an RxDrawableImage. Finished strokes are stored in an offscreen
 * bitmap that is created in OnSizeChanged. The stroke in progress lives in DrawPath and is painted
 * over the bitmap on every OnDraw. Up commits that path into the bitmap. In single-line mode a
 * touch draws a rubber-band straight line from the down point; otherwise it draws freehand. Clear
 * only sets a flag, and the bitmap is wiped on the next draw.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V4;
using Java.Lang;
using Dementia.Droid;
using Xamarin.Forms;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using Canvas = Android.Graphics.Canvas;
using Color = Android.Graphics.Color;
using Path = Android.Graphics.Path;
using Point = Android.Graphics.Point;

namespace Dementia.Droid
{
	public class RxDrawView : global::Android.Views.View
	{
		private RxDrawableImage _Image;

        private Path DrawPath;
        private Paint DrawPaint;
        private Paint CanvasPaint;
        private Canvas DrawCanvas;
        private Bitmap CanvasBitmap;
        /// <summary>
        /// Set by Clear and consumed by OnDraw, which does the actual wipe.
        /// </summary>
        private bool _ClearFlag;
        private double _Width;
        private double _Height;
        float StartX;
        float StartY;
        /// <summary>
        /// Always true here, so the freehand branch of OnTouchEvent is not reached.
        /// </summary>
        bool SingleLineMode = true;

        public RxDrawView(Context context, RxDrawableImage pImage) : base(context)
        {
            _Image = pImage;
			Start();
		}

        public Color CurrentLineColor {get;set;}
        public float PenWidth {get;set;}

        /// <summary>
        /// Also resets CurrentLineColor to black and PenWidth to 5, so a Clear drops any colour set
        /// earlier.
        /// </summary>
        void Start ()
		{
            CurrentLineColor = Color.Black;
            PenWidth = 5;

			DrawPath = new Path();

            // StrokeWidth is copied from PenWidth here; changing PenWidth later does not affect
            // this paint.
            DrawPaint = new Paint ()
			{
                Color = CurrentLineColor,
				AntiAlias = true,
                StrokeWidth = PenWidth,
			};
			DrawPaint.SetStyle (Paint.Style.Stroke);
            DrawPaint.StrokeJoin = Paint.Join.Round;
			DrawPaint.StrokeCap = Paint.Cap.Round;

			CanvasPaint = new Paint () { Dither = true };
        }

        public void Clear ()
		{
			_ClearFlag = true;
			Start();
			Invalidate ();
		}


		protected override void OnSizeChanged (int w, int h, int oldw, int oldh)
		{
            System.Console.WriteLine ("RxDrawView:OnSizeChanged to " + w + "," + h + ": from " + oldw + "," + oldh);
            base.OnSizeChanged (w, h, oldw, oldh);
            // CreateBitmap needs positive sizes, so a zero or negative size becomes 1.
            if (w <= 0)
                w = 1;
            if (h <= 0)
                h = 1;
			
            _Width = w;
            _Height = h;

            // A fresh bitmap replaces the old one, so any earlier drawing is lost on resize.
            CanvasBitmap = Bitmap.CreateBitmap (w, h, Bitmap.Config.Argb8888);
			DrawCanvas = new Canvas (CanvasBitmap);	
		}

		protected override void OnDraw (Canvas canvas)
		{
			base.OnDraw (canvas);
            // Reapplied every frame so a colour change also affects the stroke in progress.
            DrawPaint.Color = CurrentLineColor;

			if (_ClearFlag)
			{
				_ClearFlag = false;
				CanvasPaint.Reset ();
				DrawPath.Reset ();
				// PorterDuff Clear makes every pixel of the stored bitmap transparent.
				DrawCanvas.DrawColor (Color.Transparent, PorterDuff.Mode.Clear);
			}

            canvas.DrawBitmap (CanvasBitmap, 0, 0, CanvasPaint);

            canvas.DrawPath (DrawPath, DrawPaint);
		}

        public override bool OnTouchEvent (MotionEvent e)
		{
			float touchX = e.GetX ();
    		float touchY = e.GetY ();
    		
    		if (SingleLineMode) {
				DrawPaint.Color = CurrentLineColor;

                // Returning true from Down keeps Android delivering the Move and Up events of the
                // same gesture; other actions return false without redrawing.
                switch (e.Action) {
    			case MotionEventActions.Down:
    				DrawPath.Reset ();
					DrawPath.MoveTo (touchX, touchY);
					StartX = touchX;
					StartY = touchY;
					if (_Image != null) {
						// Converts to image units: an image 300 wide shown in a view 900 wide maps
						// touchX 450 to 150.
						_Image.OnTouchStart (_Image.Width * touchX / Width, _Image.Height * touchY / Height);
					}
    				break;
    			case MotionEventActions.Move:
					// Rebuilding the path from the start point keeps only one segment from the
					// down point to the finger.
					DrawPath.Reset ();
					DrawPath.MoveTo (StartX, StartY);
    				DrawPath.LineTo (touchX, touchY);
					if (_Image != null) {
						_Image.OnTouchMove (_Image.Width * touchX / Width, _Image.Height * touchY / Height);
					}
    				break;
    			case MotionEventActions.Up:
    				// Commits the line to the bitmap, then clears the live path so it is not drawn
    				// twice.
    				DrawCanvas.DrawPath (DrawPath, DrawPaint);
    				DrawPath.Reset ();
					if (_Image != null) {
						_Image.OnTouchEnd (false, _Image.Width * touchX / Width, _Image.Height * touchY / Height);
					}
                    break;
                default:
    				return false;
    			}
            } 
    		else 
			{
				switch (e.Action) {
				case MotionEventActions.Down:
					DrawPath.MoveTo(touchX, touchY);
					if (_Image != null)
					{
						// The freehand branch passes raw view pixels to the image, unlike the
						// scaled values above.
						_Image.OnTouchStart(touchX, touchY);
					}
					break;
				case MotionEventActions.Move:
					DrawPath.LineTo(touchX, touchY);
					if (_Image != null)
					{
						_Image.OnTouchMove(touchX, touchY);
					}
					break;
				case MotionEventActions.Up:
					DrawCanvas.DrawPath(DrawPath, DrawPaint);
					DrawPath.Reset();
					if (_Image != null)
					{
						_Image.OnTouchEnd(false, touchX, touchY);
					}
					break;
				default:
					return false;
				}
			}

			Invalidate();
			return true;
		}

	}
}
