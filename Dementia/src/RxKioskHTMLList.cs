/*
 * Renders category tile groups as one HTML page in a web view, and routes "ShowMovie" callbacks
 * from that page to the matching tile. AddHTML stacks each new group below the previous one by
 * advancing _PageY. Reset joins every group's HTML and inserts it into the base page. SetBaseHTML
 * and the AddHTML calls have to come before Reset for the content to appear.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using System.Collections.Generic;

using XLabs;
using XLabs.Forms.Controls;
using XLabs.Platform.Services;
using Acr.UserDialogs;
using System.Net.Http;

namespace Dementia
{
	public class RxKioskHTMLList : ContentView
	{
		private YoutubeWebView _WebView;
		private double _Width;
		private double _Height;
		private double _PageX;
		private double _PageY;
		private Action<Tile> _OnClicked;
		/// <summary>
		/// Keeps RegisterCB from attaching the "ShowMovie" callback more than once.
		/// </summary>
		private bool _RegisteredCBFlag = false;

		private double _PaddingY = ModelSettings.ScaleY(20);

		private List<RxKioskHTMLTileGroup> _GroupList = new List<RxKioskHTMLTileGroup>();

		public string _HTMLStr = string.Empty;
		public string _BASEHTMLStr = string.Empty;

		public RxKioskHTMLList(double pWidth, double pHeight, Action<Tile> pAction)
		{
			_OnClicked = pAction;
			//
			_PageX = 0;
			_PageY = 0;

			_Width = pWidth;
			_Height = pHeight;

			Create(pWidth, pHeight);
		}

		public void SetBaseHTML(string pStr)
		{
			_BASEHTMLStr = pStr;
		}

		public void AddHTML(Category pCateGory)
		{
			var group = new RxKioskHTMLTileGroup(pCateGory, _PageX, _PageY, _Width, _Height, _OnClicked);
			_GroupList.Add(group);

			// The next group starts below this one. _Height is already set here, because the
			// group's constructor runs CalcHTML.
			_PageY += group._Height + _PaddingY;
		}

		/// <summary>
		/// Returns the first match in group order, or null if no group has a tile with that link.
		/// </summary>
		private Tile FindTileByURL(string pURL)
		{
			foreach (var group in _GroupList)
			{
				var tile = group.FindTileByURL(pURL);
				if (tile != null)
					return tile;
			}
			return null;
		}

		/// ///////////////////////////////////////////////////////////////////////////////
		public void Reset()
		{
			// Rebuilds every group's markup, which also lays out its tiles again and refreshes its
			// _Height.
			_HTMLStr = string.Empty;
			foreach (var group in _GroupList)
			{
				_HTMLStr += group.CalcHTML();
			}

			// The joined group markup replaces each "#CONTENT#" marker in the base page.
			_HTMLStr = _BASEHTMLStr.Replace("#CONTENT#", _HTMLStr);

			_WebView.Source = new HtmlWebViewSource { Html = _HTMLStr };
		}

		public void Create(double pWidth, double pHeight)
		{
			_WebView = new YoutubeWebView
			{
				WidthRequest = pWidth,
				HeightRequest = pHeight,
				BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR
			};
			Content = _WebView;

			// Runs during construction, before SetBaseHTML or any AddHTML, so Reset has to be
			// called again later.
			Reset();
		}

		public void RegisterCB()
		{
			if (_RegisteredCBFlag)
				return;

			_RegisteredCBFlag = true;
			_WebView.RegisterCallback("ShowMovie", new Action<string>((pURL) =>
			{
				// The tile lookup and click handler run on the UI thread.
				Device.BeginInvokeOnMainThread(() =>
				{
					if (_OnClicked != null)
					{
						Console.WriteLine("ShowMovie:find tile:" + pURL);
						var tile = FindTileByURL(pURL);
						if (tile != null)
						{
							Console.WriteLine("DID find tile:" + pURL);
							_OnClicked(tile);
						}
						else
						{
							Console.WriteLine("Not found tile:" + pURL);
						}
					}
				});
			}));
		}
	}
}
