/*
 * Builds a button from a single-cell grid that stacks an image, a circle image, an icon, a
 * transparent Button and a label. The Button's command records screensaver activity and dips the
 * whole control's opacity. It then runs Command with CommandParameter, or raises Clicked when no
 * Command is set. The other public properties forward to one child view, guarding against null and
 * returning fixed defaults in its place. isCircleImage chooses which of the two image views is
 * shown and which one Source reads and writes.
 */
using System;

using Xamarin.Forms;

using RxImage	= XLabs.Forms.Controls.CircleImage;

namespace Dementia
{
	public class RxImageButton2 : Grid
	{
		RxLabel			mLabel		= null;

		Image			mImage		= null;
		Image			mIconImage	= null;
		XLabs.Enums.ImageOrientation mOrientation = XLabs.Enums.ImageOrientation.ImageToLeft;

		RxImage			mCircleImage = null;
		Button			mButton		= null;

		/// <summary>
		/// Writing this field directly skips the visibility switching and the Source routing done
		/// by the isCircleImage setter.
		/// </summary>
		public bool	mIsCircleImage = false;
		public object CommandParameter;

		public RxImageButton2()
		{
			BackgroundColor = Color.Transparent;

			// InputTransparent lets taps on the text fall through to mButton beneath it.
			mLabel = new RxLabel { 
				TranslationX			= 0,
				TranslationY			= 0,
				Text		 	= string.Empty, 
				FontFamily		= "DIN-Regular",
				FontSize      	= RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment 	= TextAlignment.Center,
				HorizontalOptions	= LayoutOptions.Fill,
				VerticalOptions	= LayoutOptions.Fill,
				LineBreakMode		= LineBreakMode.WordWrap,
				InputTransparent = true
			};

			mImage = new Image {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions	= LayoutOptions.FillAndExpand
			};

			mCircleImage = new RxImage {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions	= LayoutOptions.FillAndExpand
			};

			mIconImage = new Image { IsVisible = false };

			// Must follow the creation of mIconImage, because the setter only changes layout
			// options when the icon exists; ImageToLeft centres it vertically at the start edge.
			IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft;

			mButton = new Button { 
				BackgroundColor = Color.Transparent,
				HorizontalOptions	= LayoutOptions.FillAndExpand,
				VerticalOptions		= LayoutOptions.FillAndExpand,

				Command	= new Command( async(o)=> {
					// The tap is reported to ScreensaverPage before the feedback animation runs.
					ScreensaverPage.Touch();

					// Two 50 ms fades run in sequence, so Command or Clicked fires about 100 ms
					// after the tap.
					await this.FadeTo(0.5,50,Easing.CubicInOut);
					await this.FadeTo(1.0,50,Easing.CubicIn);

					// Command takes precedence: when it is set, Clicked is not raised.
					if (Command != null) {
						Command.Execute(CommandParameter);
					} else if (Clicked != null) {
						// The sender is this control.
						Clicked(this, new EventArgs());
					}
				})
			};

			RowDefinitions = new RowDefinitionCollection	{
				new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
			};

			ColumnDefinitions = new ColumnDefinitionCollection { 
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
			};

			// All children share cell 0,0, and later additions sit above earlier ones. The label
			// is therefore on top and the button lies above all three images.
			Children.Add(mImage,		0,0);
			Children.Add(mCircleImage,	0,0);
			Children.Add(mIconImage,	0,0);
			Children.Add(mButton, 		0,0);
			Children.Add(mLabel, 		0,0);
		}

		public bool isCircleImage 
		{
			get { return mIsCircleImage;}
			set 
			{
				// The assignment stores the value and branches on it in one step.
				if((mIsCircleImage = value))
				{
					if(mImage != null)
						mImage.IsVisible=false;

					if(mCircleImage != null)
						mCircleImage.IsVisible=true;
				}
				else
				{
					if(mImage != null)
						mImage.IsVisible=true;

					if(mCircleImage != null)
						mCircleImage.IsVisible=false;					

				}
			}
		}

		public ImageSource Source {
			// Source goes to whichever image isCircleImage selects at the time of the call. A
			// source that is already set stays on the old image when the flag is switched later,
			// so set isCircleImage first.
			get { return (isCircleImage && mCircleImage != null)?mCircleImage.Source:(mImage!=null)?mImage.Source:null;}
			set {
					if(isCircleImage && mCircleImage != null)
						mCircleImage.Source = value;
					else
					{
						if(mImage!=null)
							mImage.Source = value;
					}
			}
		}

		public Image Image {
			// mCircleImage is returned as Image, which compiles because the circle control derives
			// from Image.
			get { return (isCircleImage && mCircleImage!=null)?mCircleImage : mImage; }
		}

		public ImageSource IconSource 
		{
			get { return mIconImage == null?null:mIconImage.Source; }
			set 
			{ 
				if(mIconImage != null)
				{
					mIconImage.Source = value; 
					// Any assignment shows the icon, including a null source.
					mIconImage.IsVisible = true;
				}
			}
		}


		public event EventHandler Clicked;

		public Command Command 
		{
			get;
			set;
		}



		public LineBreakMode LineBreakMode 
		{
			get { return mLabel != null?mLabel.LineBreakMode:LineBreakMode.NoWrap; }
			set 
			{ 
				if(mLabel != null)
					mLabel.LineBreakMode = value; 
			}
		}

		public string FontFamily 
		{
			get { return mLabel != null?mLabel.FontFamily:string.Empty; }
			set 
			{ 
				if(mLabel != null)
					mLabel.FontFamily = value; 
			}
		}

		public double FontSize 
		{
			get { return mLabel!=null?mLabel.FontSize:0; }
			set 
			{ 
				if(mLabel !=null)
					mLabel.FontSize = value; 
			}
		}

		public FontAttributes FontAttributes 
		{
			get { return mLabel!=null?mLabel.FontAttributes:default(FontAttributes); }
			set 
			{ 
				if(mLabel !=null)
					mLabel.FontAttributes = value; 
			}
		}

		public string Text 
		{
			get { return mLabel!=null?mLabel.Text:string.Empty; }
			set 
			{ 
				if(mLabel !=null)
				{
					mLabel.Text = value;
				}
			}
		}

		public FormattedString FormattedText 
		{
			get { return mLabel != null ? mLabel.FormattedText : string.Empty; }
			set 
			{ 
				if(mLabel !=null)
					mLabel.FormattedText = value; 
			}
		}

		public Color TextColor 
		{
			get { return mLabel!=null?mLabel.TextColor:Color.Transparent;	}
			set 
			{ 
				if(mLabel !=null)
					mLabel.TextColor = value; 
			}
		}

		public TextAlignment HorizontalTextAlignment 
		{
			get { return mLabel!=null?mLabel.HorizontalTextAlignment:TextAlignment.Start; }
			set 
			{ 
				if(mLabel !=null)
					mLabel.HorizontalTextAlignment = value; 
			}
		}

		public TextAlignment VerticalTextAlignment 
		{
			get { return mLabel!=null?mLabel.VerticalTextAlignment:TextAlignment.Start; }
			set 
			{ 
				if(mLabel !=null)
					mLabel.VerticalTextAlignment = value; 
			}
		}


		public RxLabel Label 
		{
			get { return mLabel != null ? mLabel : null; }
		}


		public Color BorderColor
		{
			get { return mButton != null ? mButton.BorderColor : Color.Transparent; }
			set 
			{ 
				if(mButton != null)
					mButton.BorderColor = value; 
			}
		}

		public double BorderWidth 
		{
			get { return mButton != null ? mButton.BorderWidth : 0; }
			set 
			{ 
				if(mButton != null)
					mButton.BorderWidth = value; 
			}
		}


		public int BorderRadius 
		{
			get { return mButton != null ? mButton.BorderRadius : 0; }
			set 
			{ 
				if(mButton != null)
					mButton.BorderRadius = value; 
			}
		}



		public Color ButtonColor 
		{
			get { return mButton != null ? mButton.BackgroundColor : Color.Transparent; }
			set 
			{ 
				if(mButton != null)
					mButton.BackgroundColor = value; 
			}
		}

		public Thickness TextPadding 
		{
			// The "padding" is really a label translation. The getter builds a uniform Thickness
			// from TranslationX and TranslationY.
			get { return mLabel!=null?new Thickness(mLabel.TranslationX,mLabel.TranslationY):new Thickness(0,0);	}
			set 
			{ 
				if(mLabel !=null)
				{
					// HorizontalThickness is left plus right. So new Thickness(10, 5) moves the
					// label by 20 horizontally and 10 vertically.
					mLabel.TranslationX = value.HorizontalThickness; 
					mLabel.TranslationY = value.VerticalThickness; 
				}
			}
		}

		public XLabs.Enums.ImageOrientation IconOrientation
		{
			get { return mOrientation; }
			set 
			{
				// The four orientations pin the icon to the bottom, top, left or right edge and
				// centre it on the other axis. Values outside these four leave the layout
				// unchanged, but are still stored.
				switch(value)
				{
				case XLabs.Enums.ImageOrientation.ImageOnBottom:	
					if(mIconImage != null)
					{
						mIconImage.VerticalOptions	= LayoutOptions.End;  
						mIconImage.HorizontalOptions = LayoutOptions.Center;  
					}
					break;
				case XLabs.Enums.ImageOrientation.ImageOnTop:	
					if(mIconImage != null)
					{
						mIconImage.VerticalOptions	= LayoutOptions.Start;  
						mIconImage.HorizontalOptions = LayoutOptions.Center;  
					}
					break;
				case XLabs.Enums.ImageOrientation.ImageToLeft:	
					if(mIconImage != null)
					{
						mIconImage.VerticalOptions	= LayoutOptions.Center;  
						mIconImage.HorizontalOptions = LayoutOptions.Start;  
					}
					break;
				case XLabs.Enums.ImageOrientation.ImageToRight:	
					if(mIconImage != null)
					{
						mIconImage.VerticalOptions	= LayoutOptions.Center;  
						mIconImage.HorizontalOptions = LayoutOptions.End;  
					}
					break;
				}

				mOrientation = value;
			}
		}

		public double IconWidthRequest 
		{
			// Without an icon this returns -1, the same value Xamarin.Forms uses for an unset size
			// request.
			get { return mIconImage == null ? -1 : mIconImage.WidthRequest; }
			set 
			{ 
				if(mIconImage != null)
					mIconImage.WidthRequest = value; 
			}
		}

		public double IconHeightRequest 
		{
			get { return mIconImage == null ? -1 : mIconImage.HeightRequest; }
			set 
			{ 
				if(mIconImage != null)
					mIconImage.HeightRequest = value; 
			}
		}


		public double IconTranslationX 
		{
			get { return mIconImage != null ? mIconImage.TranslationX : 0; }
			set 
			{ 
				if(mIconImage != null)
					mIconImage.TranslationX = value; 
			}
		}

		public double IconTranslationY 
		{
			get { return mIconImage != null ? mIconImage.TranslationY : 0; }
			set 
			{ 
				if(mIconImage != null)
					mIconImage.TranslationY = value; 
			}
		}


		/// <summary>
		/// Runs Command directly, with no screensaver touch, no fade and no Clicked fallback.
		/// </summary>
		public void Execute()
		{
			if (Command != null) {
				Command.Execute(CommandParameter);
			}
		}
	}
}
