/*
 * Two Xamarin.Forms controls that delegate showing and hiding to an RxSafeHideShow handler, which
 * each creates on first use if none was set. RxFancyLabel only adds Show and Hide. RxWebImage also
 * fetches an image through an RxWebImageReader and hides itself while it loads. It then sets
 * Source from the reader's cache, can read the pixel size of PNG or JPEG data, and reports start
 * and end through optional callbacks.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.Net.Http;

namespace Dementia
{
	public class RxFancyLabel : Xamarin.Forms.Label
	{
		/// <summary>
		/// Stays null until SetHideShow runs; Show and Hide then create it with 250 for both
		/// durations.
		/// </summary>
		public RxSafeHideShow _HideShowHandler = null;

		public RxFancyLabel ()
		{
		}


		/// <summary>
		/// Replaces any existing handler, so call this before Show or Hide to use other durations.
		/// </summary>
		public void SetHideShow( double pShowDuration = 250, double pHideDuration = 250 )
		{
			_HideShowHandler = new RxSafeHideShow ("RxFancyLabel", this, pShowDuration, pHideDuration);
			return;
		}

		public void Show()
		{
			if (_HideShowHandler == null) 
			{
				SetHideShow (250, 250);
			}
			_HideShowHandler.SetOnOff (true);
		}

		public void Hide()
		{
			if (_HideShowHandler == null) 
			{
				SetHideShow (250, 250);
			}
			_HideShowHandler.SetOnOff (false);
		}
	}




	public class RxWebImage : Xamarin.Forms.Image 
	{
		public RxSafeHideShow _HideShowHandler = null;


		//string image URL source
		public string _ImageURLStr = string.Empty;
		/// <summary>
		/// The default reader has an empty cache name and caching off until SetCaching replaces it.
		/// </summary>
		public RxWebImageReader _Downloader = new RxWebImageReader (string.Empty, false);


		public double _OriginalWidth = 0;
		public double _OriginalHeight = 0;

		public RxWebImage() : base()
		{
			
		}

		public string ImageUrl
		{
			get { return _ImageURLStr; }
			set
			{
				//only poll url when new :-(
				if (_ImageURLStr != value) 
				{
					_ImageURLStr = value;
					DownloadImage(_ImageURLStr );
				}
			}
		}

		public bool IsCached()
		{
			return _Downloader.IsCached ();
		}

		public void SetCaching( bool pOnOff, string pFileNameStr)
		{
			//use same image name
			string tCacheFileName = RxConversion.ExtractFilenameFromStr (pFileNameStr.Replace ("/", "-"));
			// The new reader takes effect on the next download and drops the previous reader's
			// state.
			_Downloader = new RxWebImageReader (tCacheFileName, pOnOff);
			return;
		}

		public void SetHideShow( double pShowDuration = 250, double pHideDuration = 250 )
		{
			_HideShowHandler = new RxSafeHideShow ("RxWebImage", this, pShowDuration, pHideDuration);
			return;
		}

		public void ForceShow()
		{
			if (_HideShowHandler != null) 
			{
				_HideShowHandler.ForceShow ();
			}
			return;
		}

		public void ForceHide()
		{
			if (_HideShowHandler != null) 
			{
				_HideShowHandler.ForceHide ();
			}
			return;
		}

		public void Show()
		{
			if (_HideShowHandler == null) 
			{
				SetHideShow (250, 250);
			}
			_HideShowHandler.SetOnOff (true);
		}

		public void Hide()
		{
			if (_HideShowHandler == null) 
			{
				SetHideShow (250, 250);
			}
			_HideShowHandler.SetOnOff (false);
		}

		public System.Action<RxWebImage> _StartLoading = null;
		public System.Action<RxWebImage,bool> _EndLoading = null;


		public bool IsLoaded()
		{
			return _Downloader._ResultIsGood;
		}

		//after loading get the original size
		public void GetOriginalSize()
		{
			// Does nothing when the reader has no stream yet.
			Stream tStream = _Downloader.GetStream ();
			if (tStream == null) 
			{
				return;
			}
			Console.WriteLine ( "GetOriginalSize ();:" + _ImageURLStr);
			// The type is chosen by a substring of the URL, so other formats leave the sizes
			// unchanged, and a failure is only logged.
			if (_ImageURLStr.ToLower ().Contains (".png")) 
			{ 

				try 
				{
					Xamarin.Forms.Size tSize = RxImageHelper.GetDimensions (tStream);
					_OriginalWidth = tSize.Width;
					_OriginalHeight = tSize.Height;
					Console.WriteLine ("ORIGINAL SIZE:" + _OriginalWidth + "x" + _OriginalHeight);
				}
				catch( Exception exc )
				{
					Console.WriteLine ("Exception getting size:" + exc.ToString ());
				}
			}
			if (_ImageURLStr.ToLower ().Contains (".jpg")) 
			{
				try 
				{
					Xamarin.Forms.Size tSize = RxImageHelper.GetJpegDimensions (tStream);
					_OriginalWidth = tSize.Width;
					_OriginalHeight = tSize.Height;
					Console.WriteLine ("ORIGINAL2 SIZE:" + _OriginalWidth + "x" + _OriginalHeight);
				}
				catch( Exception exc )
				{
					Console.WriteLine ("Exception getting size:" + exc.ToString ());
				}
			}
		}


		Stream _Stream;
		/// <summary>
		/// Because this is async void, callers cannot await it; completion is signalled only
		/// through _EndLoading. The handler created here hides faster (50) than the one Show and
		/// Hide create.
		/// </summary>
		public async void DownloadImage(string pURLStr, bool pOriginalSizeFlag = false)
		{
			if (_StartLoading != null)
			{
				_StartLoading(this);
			}

			if (_HideShowHandler == null)
			{
				SetHideShow (250, 50);
			}

			//only load once
			if (_Downloader.IsCached () == false) 
			{
				_HideShowHandler.SetOnOff ("DownloadImage", false);//do not show image while it loads :-)
				Console.WriteLine ("Image started downloaded:" + pURLStr);
				bool tResultFlag = await _Downloader.Load (pURLStr, string.Empty);
				Console.WriteLine ("done Image started downloaded:" + pURLStr);
				// Updating the field here means calling DownloadImage directly also changes what
				// ImageUrl returns.
				_ImageURLStr = pURLStr;
			}

			if (pOriginalSizeFlag == true) 
			{
				// Size is read only on request, after a 100 ms pause.
				await Task.Delay (100);
				GetOriginalSize ();
				Console.WriteLine ("Stream SIZE:" + _OriginalWidth + "x" + _OriginalHeight);
			}

			// If nothing is cached, Source stays as it was and the image stays hidden, but
			// _EndLoading still fires with the reader's result flag.
			if (_Downloader.IsCached ()) 
			{
				Source = _Downloader.GetImageSourceFromCache ();
		
				_HideShowHandler.SetOnOff ("DownloadImage", true);
			}

			if (_EndLoading != null)
			{
				_EndLoading (this, _Downloader._ResultIsGood);
			}
			return;
		}
	}
}
