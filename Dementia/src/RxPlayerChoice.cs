/*
 * Builds a panel with a rounded action button above a labelled text entry. Create sizes both views
 * to the panel width minus horizontal padding, stacks them in an AbsoluteLayout, and routes the
 * button's Command to the _Clicked Action. GetEntryText reads back what has been typed. The
 * shorter constructor uses the default _Width and _Height fields. These fields are available there
 * because field initializers run before the constructor body.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
	public class RxPlayerChoice : ContentView
	{
        public Action           _Clicked;
        public Frame		    _Box;

        private RxLabelEntry    _Editor;
        private RxImageButton2  _Button;

        /// <summary>
        /// These scaled defaults are also read inside Create, so their values set the button size
        /// and the padding for both constructors.
        /// </summary>
        public double  _Width = ModelSettings.ScaleX(270);
        public double  _Height = ModelSettings.ScaleY(220);
        public double  _ButtonWidth = ModelSettings.ScaleX(250);
        public double  _ButtonHeight = ModelSettings.ScaleY(70);
        public double  _PaddingX = ModelSettings.ScaleX(32);
        public double  _PaddingY = ModelSettings.ScaleY(8);

		public RxPlayerChoice (string pCaption, string pValueStr, string pPlaceHolder, string pButtonCaption)
		{
            Create(pCaption, pValueStr, pPlaceHolder, pButtonCaption, _Width, _Height);
        }

		public RxPlayerChoice (string pCaption, string pValueStr, string pPlaceHolder, string pButtonCaption,
                               double pWidth, double pHeight)
		{
            Create (pCaption, pValueStr, pPlaceHolder, pButtonCaption, pWidth, pHeight);
        }

        public void Create(string pCaption, string pValueStr, string pPlaceHolder, string pButtonCaption, double pWidth, double pHeight)
        {
            // The button and the entry both get lWidth in their layout bounds, so they share one
            // column inset by _PaddingX on each side. For example, pWidth 488 with padding 32
            // gives 424.
            double lWidth = pWidth - _PaddingX * 2;
            double lHeight = pHeight - _PaddingY * 2;
            double lPaddingX = _PaddingX;
            // The button starts three vertical paddings down. The entry follows after the button
            // height plus two paddings. With padding 8 and height 70, the button spans 24 to 94
            // and the entry spans 110 to 180. The button's BorderRadius is computed from its
            // height minus 5, halved and rounded.
            double lTopY = _PaddingY * 3;
            // Button
            _Button = new RxImageButton2
            {
                ButtonColor                     = RxColors.MENUBUTTON1_BKG_COLOR,
                WidthRequest                    = _ButtonWidth,
                HeightRequest                   = _ButtonHeight,
                Text                            = pButtonCaption,
                TextColor                       = RxColors.MENUBUTTON1_TEXT_COLOR,
                FontFamily                      = "DIN-Medium",
                FontSize                        = RxFonts.FontsizeBtnM,
                LineBreakMode                   = LineBreakMode.WordWrap,
                BorderWidth                     = 0,
                BorderRadius                    = (int)(0.5 + ((_ButtonHeight - 5) / 2)),
                HorizontalTextAlignment         = Xamarin.Forms.TextAlignment.Center,
                VerticalTextAlignment           = Xamarin.Forms.TextAlignment.Center,

                Command         = new Command(()=>
                {
                    // _Clicked is read when the command runs, so callers can assign it after
                    // construction.
                    if (_Clicked != null)
                        _Clicked();
                }),
            };

            // User Name
            _Editor = new RxLabelEntry
            {
                HeightRequest           = _ButtonHeight,
                WidthRequest            = _ButtonWidth,
                Text                    = pCaption,
                ValueText               = pValueStr,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                Placeholder             = pPlaceHolder,
                TextColor               = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily              = "DINOT-Italic",
                FontSize                = RxFonts.FontsizeL,
                FontAttributes          = FontAttributes.Italic,
                Orientation             = XLabs.Enums.ImageOrientation.ImageOnBottom,

                HorizontalOptions       = LayoutOptions.CenterAndExpand,
                VerticalOptions         = LayoutOptions.CenterAndExpand,
                Keyboard                = Keyboard.Text
            };

            _Editor.FontAttributes  = FontAttributes.Italic;
            // The value and caption widths match the column width, so the entry's parts line up
            // with the button above.
            _Editor.ValueWidthRequest = lWidth;
            _Editor.TextWidthRequest = lWidth;

            _Box = new Frame
            {
                Padding         = new Thickness(ModelSettings.ScaleUniform(5)),
                HasShadow       = false,
                OutlineColor    = RxColors.DESKTOP_WINDOW1_COLOR,
                BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR 
            };

            AbsoluteLayout.SetLayoutFlags(_Box,     AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_Box,    new Rectangle(0, 0, pWidth, pHeight));

            AbsoluteLayout.SetLayoutFlags(_Button, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_Button, new Rectangle(lPaddingX, lTopY, lWidth, _ButtonHeight));
            lTopY += _ButtonHeight + _PaddingY * 2;
            AbsoluteLayout.SetLayoutFlags(_Editor, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_Editor, new Rectangle(lPaddingX, lTopY, lWidth, _ButtonHeight));

            // The button and the entry occupy separate vertical ranges, so the order of the
            // children does not change what is visible.
            var lAbsLayout = new AbsoluteLayout
            {
                BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
                Children    =
                {
                    _Editor,
                    _Button
                }
            };

            Content = lAbsLayout;
        }

        /// <summary>
        /// Returns the inner Entry's current Text, which reflects any user edits, or an empty
        /// string when _Editor has not been created.
        /// </summary>
        public string GetEntryText()
        {
            if (_Editor != null)
                return _Editor.Entry.Text;
            return string.Empty;
        }
    }
}
