/*
 * Shows one moment as a page-sized image with its description label laid over the bottom-left
 * corner. Create builds an RxWebImage and a label, both at opacity 0, so nothing appears until
 * loading ends. The end-of-loading callback then stretches the image to full size and shows it,
 * along with the label if the description is non-empty. Load either hands the moment's URL to the
 * image or, if the image is already loaded, just shows image and label again. Owners call
 * OnAppearing when this page becomes visible, which queues Load on the main thread.
 */
using System;
using Acr.UserDialogs;
using System.Net.Http;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using Akavache;
using ExifLib;


namespace Dementia
{
	//-------------------------------------------------------------------------
	public class RxMomentImageView : ContentView
	{
		private RxWebImage _Image;
		private RxFancyLabel _Description;
		private string _URLStr = String.Empty;

        /// <summary>
        /// The moment supplies the cache key (Id), the image URL (MomentUrl) and the caption
        /// (Description).
        /// </summary>
        public Moment _Moment;

        public RxMomentImageView(Moment pMoment, double pWidth, double pHeight, bool pScreenSaverFlag)
		{
            // _Moment must be set before Create, because Create reads its Id and Description.
            // pScreenSaverFlag only switches the label to a smaller font and the second background
            // colour.
            _Moment = pMoment;

            Create(pWidth, pHeight, pScreenSaverFlag);
		}
        //-------------------------------------------------------------------------

        public bool IsLoaded()
        {
            // Both state queries pass straight through to the inner image.
            return _Image.IsLoaded();
        }
        //-------------------------------------------------------------------------
        public bool IsLoading()
        {
            return _Image.IsLoading;
        }
        //-------------------------------------------------------------------------
        public void Hide()
        {
            // Hide and Show act on the image only; the description label keeps its current state.
            _Image.Hide();
        }
        //-------------------------------------------------------------------------
        public void Show()
        {
            _Image.Show();
        }
		//-------------------------------------------------------------------------
		public void Create(double pWidth, double pHeight, bool pScreenSaverFlag)
        {
           


	        // Opacity 0 keeps the image invisible until _EndLoading calls Show.
	        _Image = new RxWebImage()
	        {
                Aspect = Aspect.AspectFill,
		        Opacity = 0
	        };

			// Caching is switched on with the moment's Id as the key argument.
			_Image.SetCaching(true, _Moment.Id);

			_Image._StartLoading = (RxWebImage pImage) =>
            {

            };

            // Runs whatever pSuccess is; the image is shown even when loading failed. The lambda
            // reads the _Description field, which Create assigns further down, before Load can
            // ever run.
            _Image._EndLoading = (RxWebImage pImage, bool pSuccess) =>
			{
                Console.WriteLine("Image Endloading:" + _Image._ImageURLStr);

                if (!String.IsNullOrEmpty(_Moment.Description))
                    _Description.Show();

                // Until this point the image sits at bounds (0,0,1,1) in absolute units, a 1×1
                // box. Here it grows to the full pWidth × pHeight.
                AbsoluteLayout.SetLayoutBounds(_Image, new Rectangle(0, 0, pWidth, pHeight));
                _Image.Show();
            };

            // The label is one eighth of the page height and half its width. For example, a
            // 800×640 page gives a label 400 wide and 80 high.
            double liLabelHeight = pHeight / 8;
            double liLabelWidth = pWidth / 2;


            _Description = new RxFancyLabel()
			{
                WidthRequest = liLabelWidth,
                HeightRequest = liLabelHeight,
                FontSize = RxFonts.FontsizeXL,
                FontFamily = "DIN-Medium",
                TextColor = RxColors.MOMENT_TEXT_COLOR,
                Text = _Moment.Description,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Opacity = 0,
                BackgroundColor = RxColors.MOMENT_INFO_BKG_COLOR
			};

			// The screen saver variant uses the smaller L font and the alternate background.
			if (pScreenSaverFlag)
			{
				_Description.FontSize = RxFonts.FontsizeL;
                _Description.BackgroundColor = RxColors.MOMENT_INFO_BKG_COLOR2;
			}


            _Description.SetHideShow(1250, 50);


            AbsoluteLayout.SetLayoutFlags(_Image, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_Image, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(_Description, AbsoluteLayoutFlags.None);
            // Anchors the label to the bottom-left corner. With the 800×640 example, it sits at y
            // = 640 − 80 = 560.
            AbsoluteLayout.SetLayoutBounds(_Description, new Rectangle(0, pHeight - liLabelHeight, (double)(liLabelWidth), liLabelHeight));

            
            AbsoluteLayout lContent = new AbsoluteLayout()
	        {
	            WidthRequest = pWidth,
		        HeightRequest = pHeight
	        };


            // The description is added after the image, so it draws on top of it.
            lContent.Children.Add(_Image);
			lContent.Children.Add(_Description);

			Content = lContent;
		}
		//-------------------------------------------------------------------------
		public void Load()
        {
            // Not loaded yet: the moment's URL goes to the image, and the _EndLoading callback
            // above does the showing.
            if (!_Image.IsLoaded())
                _Image.ImageUrl = _Moment.MomentUrl;
            else
            {
                // Already loaded, for example after Hide: the image and, if present, the caption
                // are shown again without fetching anything.
                _Image.Show();
                if (!String.IsNullOrEmpty(_Moment.Description))
                    _Description.Show();
            }
		}
        //-------------------------------------------------------------------------
		public void OnAppearing()
        {
            // Load changes UI elements, so it is queued on the main thread. The log line below can
            // therefore run before Load does.
            Device.BeginInvokeOnMainThread(() =>
            {
                Load();
            });
            Console.WriteLine("OnAppearing:" + _Moment.Title);
        }
        //-------------------------------------------------------------------------
        public void OnDisAppearing()
        {
            // Only logs; the image is not hidden or released here.
            Console.WriteLine("OnDisAppearing:" + _Moment.Title);
        }
        //-------------------------------------------------------------------------
    }
}
