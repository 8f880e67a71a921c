/*
 * Draws an analog clock from plain BoxViews in an AbsoluteLayout: a round backdrop, 60 rotated
 * tick marks and three hands. The shared app timer calls OnTimerTick, which sets the hand
 * rotations from the local time, then calls OnPageSizeChanged, and finally raises OnClockTick.
 * OnPageSizeChanged recomputes the geometry only when the view size has changed. Sizes scale with
 * a radius taken from the smaller side of the view, and hand proportions come from static
 * HandParams shared by every ClockView instance.
 */
using System;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Dementia
{
	public class ClockView : ContentView
	{
		/// <summary>
		/// One box per minute position; indices divisible by 5 become the larger five-minute ticks.
		/// </summary>
		BoxView[] tickMarks = new BoxView[60];
		BoxView secondHand, minuteHand, hourHand;
		public double FiveMinuteTickScale = 2;
		public double Border = 8;
		/// <summary>
		/// Starts at -1 x -1 so the first size check in OnPageSizeChanged never matches a real
		/// size.
		/// </summary>
		Size mCurSize = new Size (-1.0, -1.0);
		public double MinuteTickSize = 30;
		public double FiveMinuteTickSize = 15;
		CircleImage mBackdrop;
		const int CLOCK_BORDER = 0;
		/// <summary>
		/// Width and Height are fractions of the face radius, and Offset is the share of the hand's
		/// length on the tip side of the centre; being static, these and the hand size setters
		/// below affect all clocks, and only take effect at the next relayout.
		/// </summary>
		static HandParams secondParams = new HandParams (0.02, 1.1, 0.85),
		minuteParams = new HandParams (0.05, 0.8, 0.90),
		hourParams = new HandParams (0.125, 0.65, 0.90);
		public ClockView ()
		{
			mBackdrop = new CircleImage {
				Source = RxImageSource.FromFile ("white.png"),
				WidthRequest = ModelSettings.ScaleUniform (70),
				HeightRequest = ModelSettings.ScaleUniform (70),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			var tickColor = RxColors.DESKTOP_TEXT_COLOR;
			var handColor = RxColors.DESKTOP_TEXT_COLOR;
			var secondHandColor = Color.Red;
			var ca = new AbsoluteLayout ();
			// Children are added backdrop first and second hand last, so the second hand draws on
			// top of everything else.
			ca.Children.Add (mBackdrop);
			for (int i = 0; i < tickMarks.Length; i++) {
				tickMarks [i] = new BoxView {
					Color = tickColor
				};
				ca.Children.Add (tickMarks [i]);
			}
			ca.Children.Add (hourHand = new BoxView { Color = handColor });
			ca.Children.Add (minuteHand = new BoxView { Color = handColor });
			ca.Children.Add (secondHand = new BoxView { Color = secondHandColor });
			Content = ca;
			App.Instance.AppTimer += OnTimerTick;
			// Hands get their rotations at once rather than waiting for the first timer event, and
			// layout is forced regardless of the cached size.
			OnTimerTick (null, null);
			OnPageSizeChanged (true);
		}



		public double SecondHandWidth { get { return secondParams.Width; } set { secondParams.Width = value; } }
		public double MinuteHandWidth { get { return minuteParams.Width; } set { minuteParams.Width = value; } }
		public double HourHandWidth { get { return hourParams.Width; } set { hourParams.Width = value; } }
		public double SecondHandHeight { get { return secondParams.Height; } set { secondParams.Height = value; } }
		public double MinuteHandHeight { get { return minuteParams.Height; } set { minuteParams.Height = value; } }
		public double HourHandHeight { get { return hourParams.Height; } set { hourParams.Height = value; } }
		public Color BackdropColor {
			get { return mBackdrop != null ? mBackdrop.BackgroundColor : Color.White; }
			set {
				if (mBackdrop != null)
					mBackdrop.BackgroundColor = value;
			}
		}
		public Color MinuteTickColor {
			// Index 1 stands in for all minute ticks here, as index 0 does for five-minute ticks
			// below.
			get { return tickMarks [1] != null ? tickMarks[1].Color : Color.Transparent; }
			set {
				for (int i = 0; i < tickMarks.Length; i++)
					if (i % 5 != 0 && tickMarks [i] != null)
						tickMarks [i].Color = value;
			}
		}
		public Color FiveMinuteTickColor {
			get { return tickMarks [0] != null ? tickMarks[0].Color : Color.Transparent; }
			set {
				for (int i = 0; i < tickMarks.Length; i++)
					if (i % 5 == 0 && tickMarks [i] != null)
						tickMarks [i].Color = value;
			}
		}
		public Color HourHandColor {
			get { return hourHand != null ? hourHand.Color : Color.Transparent; }
			set { if (hourHand != null)  hourHand.Color = value; }
		}
		public Color MinuteHandColor {
			get { return minuteHand != null ? minuteHand.Color : Color.Transparent; }
			set { if (minuteHand != null)  minuteHand.Color = value; }
		}
		public Color SecondHandColor {
			get { return secondHand != null ? secondHand.Color : Color.Transparent; }
			set { if (secondHand != null)  secondHand.Color = value; }
		}
		public event EventHandler<EventArgs> OnClockTick;
		public double BackdropWidthRequest {
			get { return mBackdrop != null ? mBackdrop.WidthRequest : base.WidthRequest; }
			set {
				if (mBackdrop != null) {
					// The backdrop grows by the scaled CLOCK_BORDER and shifts back by half of it
					// to stay centred; with the border at 0 both terms are 0.
					mBackdrop.WidthRequest = value+ ModelSettings.ScaleUniform(CLOCK_BORDER);
					mBackdrop.TranslationX = -ModelSettings.ScaleUniform(CLOCK_BORDER) / 2;
				}
			}
		}
		public double BackdropHeightRequest {
			get { return mBackdrop != null ? mBackdrop.HeightRequest : base.HeightRequest; }
			set {
				if (mBackdrop != null) {
					mBackdrop.HeightRequest = value+ ModelSettings.ScaleUniform(CLOCK_BORDER);
					mBackdrop.TranslationY = -ModelSettings.ScaleUniform(CLOCK_BORDER) / 2;
				}
			}
		}
		void OnPageSizeChanged (bool pForced = false)
		{
			// This runs on every timer tick, so the early return limits relayout to size changes
			// or forced calls.
			if (!pForced && mCurSize.Width == Width && mCurSize.Height == Height)
				return;
			var center = new Point (Width / 2, Height / 2);
			// Example: a 200 x 300 view with Border 8 gives radius 0.45 * 192 = 86.4, five-minute
			// ticks of 5.76 x 11.52 and minute ticks of 2.88 square.
			var radius = 0.45 * (Math.Min (Width, Height) - Border);
			for (int i = 0; i < tickMarks.Length; i++) {
				double tickWidth = radius / (i % 5 == 0 ? FiveMinuteTickSize : MinuteTickSize);
				double tickHeight = i % 5 == 0 ? tickWidth * FiveMinuteTickScale : tickWidth;
				// Angles run clockwise from 12 o'clock: index 15 gives pi/2, placing the tick at
				// centre.X + radius and rotating it 90 degrees.
				double angle = i * 2 * Math.PI / tickMarks.Length; // radians
				double centerX = center.X + radius * Math.Sin (angle) - tickWidth / 2;
				double centerY = center.Y - radius * Math.Cos (angle) - tickHeight / 2;
				AbsoluteLayout.SetLayoutBounds (tickMarks [i], new Rectangle (centerX, centerY, tickWidth, tickHeight));
				tickMarks [i].AnchorX =  0.51;
				tickMarks [i].AnchorY =  0.51;
				tickMarks [i].Rotation = 180 * angle / Math.PI; // degrees
			}

			Action<BoxView, HandParams> layoutBox = delegate(BoxView boxView, HandParams handParams) {
				var width = handParams.Width * radius;
				var height = handParams.Height * radius;
				var offset = handParams.Offset;
				// The box spans offset*height above the centre and the rest below, and AnchorY =
				// offset pivots it on the clock centre; the second hand at radius 86.4 is 95.04
				// long, about 80.8 above and 14.3 below.
				AbsoluteLayout.SetLayoutBounds (boxView, new Rectangle (center.X - 0.5 * width, center.Y - offset * height, width, height));
				boxView.AnchorX =  0.51;
				boxView.AnchorY =  handParams.Offset;
			};

			layoutBox (secondHand, secondParams);
			layoutBox (minuteHand, minuteParams);
			layoutBox (hourHand, hourParams);
			mCurSize = new Size (Width, Height);
		}

		void OnTimerTick (object sender, EventArgs pArgs)
		{
			var dateTime = DateTime.Now;
			// Example at 14:30:20: hour = 30 * 2 + 15 = 75 degrees and minute = 6 * 30 + 2 = 182
			// degrees, so both creep between whole positions.
			hourHand.Rotation = 30 * (dateTime.Hour % 12) + 0.5 * dateTime.Minute;
			minuteHand.Rotation = 6 * dateTime.Minute + 0.1 * dateTime.Second;
			// SpringIn maps the first half of each second to 0..0.5 and SpringOut the second half
			// to 0.5..1, so the hand eases from one whole-second position to the next.
			double fraction = (double)dateTime.Millisecond / 1000;
			if (fraction < 0.5)
				fraction = 0.5 * Easing.SpringIn.Ease (fraction / 0.5);
			else
				fraction = 0.5 * (1 + Easing.SpringOut.Ease ((fraction - 0.5) / 0.5));
			secondHand.Rotation = 6 * (dateTime.Second + fraction);
			OnPageSizeChanged (false);
			// Raised after hands and layout are updated, so handlers see the new state.
			if (OnClockTick != null) OnClockTick (this,new EventArgs());
		}
		public void Draw ()
		{
		}
		struct HandParams
		{
			public HandParams (double width, double height, double offset) : this ()
			{
				Width = width;
				Height = height;
				Offset = offset;
			}
			public double Width { set; get; }
			public double Height { set; get; }
			public double Offset { set; get; }
		}
	}
}
