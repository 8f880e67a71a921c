/*
 * Shows a number drawn over a badge image. A single-cell grid holds the image and then a centred
 * label in the same cell, so the label renders on top. Count keeps the full value but shows at
 * most 99. The other properties pass straight through to the label or the image.
 */
namespace Dementia
{
	using System;
	using Xamarin.Forms;

	public class RxBadge : Grid
	{

		public RxLabel mLabel;
		public Xamarin.Forms.Image mImage;

		/// <summary>
		/// Builds both children first, then a one-row, one-column star-sized grid so each fills the
		/// whole badge; the label shows "-" until Count is first set.
		/// </summary>
		public RxBadge()
		{
			mLabel = new RxLabel
			{
				Text = "-",
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};


			mImage = new Xamarin.Forms.Image
			{
				Source = RxImageSource.FromFile ("Badge"),
				HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
				VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
			};

			RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = new GridLength (1, GridUnitType.Star) } };
			ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) } };
			// Order matters: the image is added before the label so the label is drawn above it in
			// the shared cell.
			Children.Add (mImage, 0, 0);
			Children.Add (mLabel, 0, 0);
		}


		#region Public Properties

		public Xamarin.Forms.LineBreakMode LineBreakMode
		{
			get { return mLabel != null ? mLabel.LineBreakMode : LineBreakMode.NoWrap; }
			set { if (mLabel != null) { mLabel.LineBreakMode = value; } }
		}

		public string FontFamily
		{
			get { return mLabel != null ? mLabel.FontFamily : string.Empty; }
			set { if (mLabel != null) { mLabel.FontFamily = value; } }
		}

		public double FontSize
		{
			get { return mLabel != null ? mLabel.FontSize : 0; }
			set { if (mLabel != null) { mLabel.FontSize = value; } }
		}

		public FontAttributes FontAttributes
		{
			get { return mLabel != null ? mLabel.FontAttributes : FontAttributes.None; }
			set { if (mLabel != null) { mLabel.FontAttributes = value; } }
		}

		/// <summary>
		/// Read-only here; the label text changes only through Count.
		/// </summary>
		public string Text
		{
			get { return mLabel != null ? mLabel.Text : string.Empty; }
		}

		public Xamarin.Forms.Color TextColor
		{
			get { return mLabel != null ? mLabel.TextColor : Xamarin.Forms.Color.Transparent; }
			set { if (mLabel != null) { mLabel.TextColor = value; } }
		}

		public TextAlignment HorizontalTextAlignment
		{
			get { return mLabel != null ? mLabel.HorizontalTextAlignment : TextAlignment.Start; }
			set { if (mLabel != null) { mLabel.HorizontalTextAlignment = value; } }
		}

		public TextAlignment VerticalTextAlignment
		{
			get { return mLabel != null ? mLabel.VerticalTextAlignment : TextAlignment.Start; }
			set { if (mLabel != null) { mLabel.VerticalTextAlignment = value; } }
		}

		private int mCount;
		/// <summary>
		/// Keeps the full value in mCount but displays at most 99: setting 150 leaves Count at 150
		/// and shows "99". Negative values are not clamped, so -3 shows "-3".
		/// </summary>
		public int Count 
		{
			get { return mCount; }
			set 
			{ 
				mCount = value;
				if (mLabel != null) { mLabel.Text = Math.Min(99, value).ToString(); } 
			}
		}

		public ImageSource Source
		{
			get { return mImage != null ? mImage.Source : null; }
			set
			{
				if (mImage != null) { mImage.Source = value; }
			}
		}


		#endregion Public Properties
	}
}
