/*
 * Builds a fixed-size horizontal row for one user, with a round profile picture on the left and
 * the user's full name on the right. The sizes come from the caller: the image is a pHeight
 * square, and the label gets the width that is left.
 */
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Dementia
{
	public class MobileContactInfoRow : ContentView
	{
		private CircleImage		_Image;
		private RxLabel			_Label;
		private User 			_User;

		public MobileContactInfoRow (User pUser, double pWidth, double pHeight)
		{
			_User					= pUser;
			_Image					= new CircleImage
			{
				HeightRequest		= pHeight,
				WidthRequest		= pHeight,
				Source 				= _User.ProfileImage,
				Aspect				= Aspect.AspectFill
			};
			// The label's width is pWidth minus the square image's side. For pWidth 300 and
			// pHeight 60, the image is 60x60 and the label is 240 wide, with word wrap inside the
			// row height.
			_Label					= new RxLabel()
			{
				Text 				= _User.FullName,
				TextColor 			= RxColors.HEADER_TEXT_COLOR,
				FontFamily 			= "DIN-Medium",
				FontSize 			= RxFonts.FontsizeXL,
				
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment   = TextAlignment.Center,
				LineBreakMode           = LineBreakMode.WordWrap,
				
				HeightRequest 			= pHeight,
				WidthRequest 			= pWidth - pHeight,
			};
			// The chained assignment in BackgroundColor gives both this view and its stack the
			// same translucent dark colour.
			StackLayout 		lLayout 	= new StackLayout()
			{
				Padding				= 5,
				Spacing				= 0,
				BackgroundColor		= this.BackgroundColor = Color.FromRgba(20, 20, 20, 64),
				Orientation			= StackOrientation.Horizontal,
				HeightRequest		= pHeight,
				WidthRequest		= pWidth,
				IsClippedToBounds	= false,
				HorizontalOptions	= LayoutOptions.FillAndExpand,
			};
			lLayout.Children.Add(_Image);
			lLayout.Children.Add(_Label);

			Content					= lLayout;
		}
	}
}
