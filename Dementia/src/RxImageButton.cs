/*
 * Builds a tappable button out of layered views: a plain image, a transparent button, a circular
 * image, an icon and a label all share the one cell of a single-cell grid, and every layer but the
 * button ignores input so taps reach the button. A tap fades the whole control down and back, then
 * runs the public Command or, when it is null, raises Clicked. Most public properties forward to
 * one layer each, and setting any of the three image sources also makes that layer visible.
 * CopyIconSettingsToCircleImage copies the icon's size and placement onto the circle layer.
 */
namespace Dementia
{
	using System;
	using Xamarin.Forms;

	using XLabs.Enums;
	using XLabs.Forms.Controls;

	public class RxImageButton : Grid
	{
		private RxLabel mLabel;
		private Xamarin.Forms.Image mImage;
		private Xamarin.Forms.Image mIconImage;
		/// <summary>
		/// Last value given to IconOrientation; the switch there applies it to the icon's layout
		/// options.
		/// </summary>
		private ImageOrientation mOrientation;

		private XLabs.Forms.Controls.CircleImage mCircleImage;

		private Xamarin.Forms.Button mButton;

		public RxImageButton()
		{
			BackgroundColor = Xamarin.Forms.Color.Transparent;

			// InputTransparent on the label, and on each image below, lets a tap in the shared
			// cell pass through to mButton even though these layers are drawn over it.
			mLabel = new RxLabel
			{
				TranslationX = 0,
				TranslationY = 0,
				Text = string.Empty,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				LineBreakMode = LineBreakMode.WordWrap,
				InputTransparent = true
			};

			// All three image layers start hidden; only their Source setters make them visible.
			mImage = new Xamarin.Forms.Image 
			{
				HorizontalOptions =  Xamarin.Forms.LayoutOptions.FillAndExpand,
				VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
				IsVisible = false,
				InputTransparent = true
			};

			mCircleImage = new XLabs.Forms.Controls.CircleImage 
			{ 
				HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
				VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
				IsVisible = false,
				InputTransparent = true
			};

			mIconImage = new Xamarin.Forms.Image()
			{
				IsVisible = false,
				InputTransparent = true
			};
			// Set through the property after mIconImage exists, so the icon starts centred
			// vertically and at the start edge horizontally.
			IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft;

			// The inner button's own command runs this handler on every tap; the public Command's
			// CanExecute is not consulted before it is executed.
			mButton = new Button {
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Command = new Command (async delegate (object o) {
					ScreensaverPage.Touch ();

					// Each await holds the action back, so the command or Clicked handler runs
					// only after about 100 ms of fading: 50 ms down to half opacity, then 50 ms
					// back to full.
					await this.FadeTo (0.5, 50, Easing.CubicInOut);
					await this.FadeTo (1.0, 50, Easing.CubicIn);

					// Command takes priority: when it is set, Clicked is not raised. The sender
					// passed to Clicked is this control.
					if (Command != null) {
						Command.Execute (this.CommandParameter);
					} else if (Clicked != null) {
						Clicked (this, new EventArgs ());
					}
				})
			};

			RowDefinitions = new RowDefinitionCollection 
			{ 
				new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
			};
			ColumnDefinitions = new ColumnDefinitionCollection 
			{
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
			};
			// Later children are drawn above earlier ones in the same cell: the plain image at the
			// bottom, then the button, circle image, icon, and the label on top.
			Children.Add (mImage, 0, 0);
			Children.Add (mButton, 0, 0);
			Children.Add (mCircleImage, 0, 0);
			Children.Add (mIconImage, 0, 0);
			Children.Add (mLabel, 0, 0);
		}


		#region Public Properties

		public ImageSource Source
		{
			get { return mImage != null ? mImage.Source : null; }
			// Visibility is switched on even when the new value is null, and nothing here hides
			// the image again.
			set 
			{ 
				if (mImage != null) 
				{ 
					mImage.IsVisible = true;
					mImage.Source = value; 
				}
			}
		}

		public ImageSource CircleSource
		{
			get { return mCircleImage != null ? mCircleImage.Source : null; }
			// Besides showing the circle layer, this also sets its Aspect to Fill each time a
			// source is assigned.
			set 
			{ 
				if (mCircleImage != null) 
				{ 
					mCircleImage.IsVisible = true;
					mCircleImage.Source = value;
					mCircleImage.Aspect = Aspect.Fill;
				}
			}
		}

		public ImageSource IconSource
		{
			get { return mIconImage != null ? mIconImage.Source : null; }
			set 
			{ 
				if (mIconImage != null) 
				{ 
					mIconImage.IsVisible = true;
					mIconImage.Source = value; 
				}
			}
		}

		public Xamarin.Forms.Image Image
		{
			get { return mImage != null ? mImage : null; }
		}

		public Xamarin.Forms.Image CircleImage
		{
			get { return mCircleImage != null ? mCircleImage : null; }
		}

		public Xamarin.Forms.Image Icon
		{
			get { return mIconImage != null ? mIconImage : null; }
		}

		public double IconWidthRequest
		{
			get { return (mIconImage != null) ? mIconImage.WidthRequest : -1; }
			set { if (mIconImage != null) { mIconImage.WidthRequest = value;  } }
		}

		public double IconHeightRequest
		{
			get { return (mIconImage != null) ? mIconImage.HeightRequest : -1; }
			set { if (mIconImage != null) { mIconImage.HeightRequest = value; } }
		}

		/// <summary>
		/// IconX and IconY move the icon by translation, on top of the placement chosen by
		/// IconOrientation; they do not change its layout slot.
		/// </summary>
		public double IconX
		{
			get { return (mIconImage != null) ? mIconImage.TranslationX : 0; }
			set { if (mIconImage != null) { mIconImage.TranslationX = value; } }
		}

		public double IconY
		{
			get { return (mIconImage != null) ? mIconImage.TranslationY : 0; }
			set { if (mIconImage != null) { mIconImage.TranslationY = value; } }
		}

		/// <summary>
		/// These are a plain property, a field and an event rather than bindable properties, so
		/// data binding can't target them. The tap handler reads them only when the fade ends.
		/// </summary>
		public Command Command { get; set; }
		public object CommandParameter;
		public event EventHandler Clicked;

		public Xamarin.Forms.LineBreakMode LineBreakMode
		{
			get { return (mLabel != null) ? mLabel.LineBreakMode : LineBreakMode.NoWrap; }
			set { if (mLabel != null) { mLabel.LineBreakMode = value; } }
		}

		public string FontFamily
		{
			get { return (mLabel != null) ? mLabel.FontFamily : string.Empty; }
			set { if (mLabel != null) { mLabel.FontFamily = value; } }
		}

		public double FontSize
		{
			get { return (mLabel != null) ? mLabel.FontSize : 0; }
			set { if (mLabel != null) { mLabel.FontSize = value; } }
		}

		public FontAttributes FontAttributes
		{
			get { return (mLabel != null) ? mLabel.FontAttributes : FontAttributes.None; }
			set { if (mLabel != null) { mLabel.FontAttributes = value; } }
		}

		public string Text
		{
			get { return (mLabel != null) ? mLabel.Text : string.Empty; }
			set { if (mLabel != null) { mLabel.Text = value;  } }
		}

		public FormattedString FormattedText
		{
			get { return (mLabel != null) ? mLabel.FormattedText : (FormattedString)string.Empty; }
			set { if (mLabel != null) { mLabel.FormattedText = value;  } }
		}

		public Xamarin.Forms.Color TextColor
		{
			get { return (mLabel != null) ? mLabel.TextColor : Xamarin.Forms.Color.Transparent; }
			set { if (mLabel != null) { mLabel.TextColor = value; } }
		}

		/// <summary>
		/// TextX and TextY shift the label by translation, which moves where it is drawn without
		/// changing the space the grid gives it.
		/// </summary>
		public double TextX
		{
			get { return (mLabel != null) ? mLabel.TranslationX : 0; }
			set { if (mLabel != null) { mLabel.TranslationX = value; } }
		}

		public double TextY
		{
			get { return (mLabel != null) ? mLabel.TranslationY : 0; }
			set { if (mLabel != null) { mLabel.TranslationY = value; } }
		}

		public TextAlignment HorizontalTextAlignment
		{
			get { return (mLabel != null) ? mLabel.HorizontalTextAlignment : TextAlignment.Start; }
			set { if (mLabel != null) { mLabel.HorizontalTextAlignment = value; } }
		}

		public TextAlignment VerticalTextAlignment
		{
			get { return (mLabel != null) ? mLabel.VerticalTextAlignment : TextAlignment.Start; }
			set { if (mLabel != null) { mLabel.VerticalTextAlignment = value; } }
		}

		public double TextWidthRequest
		{
			get { return (mLabel != null) ? mLabel.WidthRequest : -1; }
			set { if (mLabel != null) { mLabel.WidthRequest = value; } }
		}

		public double TextHeightRequest
		{
			get { return (mLabel != null) ? mLabel.HeightRequest : -1; }
			set { if (mLabel != null) { mLabel.HeightRequest = value; } }
		}

		public LayoutOptions TextHorizontalOptions
		{
			get { return (mLabel != null) ? mLabel.HorizontalOptions : LayoutOptions.Fill; }
			set { if (mLabel != null) { mLabel.HorizontalOptions = value; } }
		}

		public LayoutOptions TextVerticalOptions
		{
			get { return (mLabel != null) ? mLabel.VerticalOptions : LayoutOptions.Fill; }
			set { if (mLabel != null) { mLabel.VerticalOptions = value; } }
		}

		public RxLabel Label
		{
			get { return (mLabel != null) ? mLabel : null; }
		}

		/// <summary>
		/// Border and ButtonColor settings apply to the inner button, which sits below the circle
		/// image, icon and label, so those layers may cover it.
		/// </summary>
		public Xamarin.Forms.Color BorderColor
		{
			get { return (mButton != null) ? mButton.BorderColor : Xamarin.Forms.Color.Transparent; }
			set { if (mButton != null) { mButton.BorderColor = value; } }
		}

		public double BorderWidth
		{
			get { return (mButton != null) ? mButton.BorderWidth : 0; }
			set { if (mButton != null) { mButton.BorderWidth = value; } }
		}

		public int BorderRadius
		{
			get { return (mButton != null) ? mButton.BorderRadius : 0; }
			set { if (mButton != null) { mButton.BorderRadius = value; } }
		}

		public Xamarin.Forms.Color ButtonColor
		{
			get { return (mButton != null) ? mButton.BackgroundColor : Xamarin.Forms.Color.Transparent; }
			set { if (mButton != null) { mButton.BackgroundColor = value; } }
		}

		public ImageOrientation IconOrientation
		{
			get { return mOrientation; }
			set
			{
				// Each case sets both layout options, so the icon sits centred along the named
				// side: ImageOnBottom gives vertical End and horizontal Center. A value outside
				// these four cases leaves the options as they were but is still stored in
				// mOrientation.
				switch (value)
				{
					case ImageOrientation.ImageOnBottom:
						if (mIconImage != null) 
						{ 
							mIconImage.VerticalOptions = LayoutOptions.End;
							mIconImage.HorizontalOptions = LayoutOptions.Center;
						}
						break;
					case ImageOrientation.ImageOnTop:
						if (mIconImage != null) 
						{ 
							mIconImage.VerticalOptions = LayoutOptions.Start;
							mIconImage.HorizontalOptions = LayoutOptions.Center;
						}
						break;
					case ImageOrientation.ImageToLeft:
						if (mIconImage != null) 
						{ 
							mIconImage.VerticalOptions = LayoutOptions.Center;
							mIconImage.HorizontalOptions = LayoutOptions.Start;
						}
						break;
					case ImageOrientation.ImageToRight:
						if (mIconImage != null) 
						{ 
							mIconImage.VerticalOptions = LayoutOptions.Center;
							mIconImage.HorizontalOptions = LayoutOptions.End;
						}
						break;
				}
				mOrientation = value;
			}
		}


		/// <summary>
		/// Copies a snapshot of the icon's size, layout options and translation. Later changes to
		/// the icon are not followed, so call this after those are set. Source and visibility are
		/// not copied.
		/// </summary>
		public void CopyIconSettingsToCircleImage()
		{
			if (mIconImage != null && mCircleImage != null) 
			{
				mCircleImage.WidthRequest = mIconImage.WidthRequest;
				mCircleImage.HeightRequest = mIconImage.HeightRequest;
				mCircleImage.HorizontalOptions = mIconImage.HorizontalOptions;
				mCircleImage.VerticalOptions = mIconImage.VerticalOptions;
				mCircleImage.TranslationX = mIconImage.TranslationX;
				mCircleImage.TranslationY = mIconImage.TranslationY;
			}
		}

		/// <summary>
		/// Runs the public Command directly, without the fade, without ScreensaverPage.Touch and
		/// without the Clicked fallback; does nothing when Command is null.
		/// </summary>
		public void Execute()
		{
			if (Command != null) 
			{
				Command.Execute (this.CommandParameter);
			} 
		}

		#endregion Public Properties
	}
}
