/*
 * Shows web content in two page types that can open each other. RxKioskWebViewPage hosts an
 * RxWebView under a slim header, and its "ShowPage" callback pushes an RxWebViewPopupPage. That
 * popup wraps the web view in RxKioskWebView, which adds a close button in the top-right corner.
 * The popup's "ShowPage" pushes a new kiosk page in turn, and both pages pass "OpenEmail" URLs to
 * the device. _IsPopup keeps the kiosk page's web view open while a popup covers it, and
 * _IsReturning stops repeated taps from popping twice.
 */
using System;
using Xamarin.Forms;

#pragma warning disable 4014

namespace Dementia
{
public class RxKioskWebViewPage : RxSlimHeaderPage
{
	public RxWebView _WebView;

	private bool _IsPopup = false;
	/// <summary>
	/// Set by Return to block a second pop; Open clears it when the page shows again.
	/// </summary>
	private bool _IsReturning = false;
	
	public RxKioskWebViewPage(string pNameStr, string pURLStr) : base(pNameStr, pURLStr, ModelSettings.ScaleY(64), RxColors.DESKTOP_BKG_COLOR)
	{
		Create(pURLStr, Preferences.ScreenWidth, Preferences.ScreenHeight - _HeaderHeight);

		HeightRequest = Preferences.ScreenHeight - _HeaderHeight;
		WidthRequest = Preferences.ScreenWidth;
	}

	protected override void OnAppearing()
	{
		RxStats.LogPage	("Kiosk-Webview");
		RxStats.LogAction("Kiosk-Webview.Open", Title, "");

		base.OnAppearing();

		// Returning from a popup leaves the web view open, so it is not reopened; clearing the
		// flag afterwards lets the next appearance open normally.
		if (_IsPopup == false)
		{
			Open();
		}

		_IsPopup = false;
	}

	protected override void OnDisappearing()
	{
		RxStats.LogAction("Kiosk-Webview.Close", Title, "");

		base.OnDisappearing();

		// Skipped while a popup is pushed, so the web view stays loaded beneath it.
		if (_IsPopup == false)
		{
			Close();
			GC.Collect();
		}
	}

	public async void Return()
	{
		// Stops a double tap from popping two pages off the stack.
		if (_IsReturning == true)
		{
			return;
		}
		_IsReturning = true;

		await Navigation.PopAsync();
	}

	public void Open()
	{
		_WebView.Open();
		_IsReturning = false;
	}
	
	public void Close()
	{
		_WebView.Close();
	}

	public void Create(string pURLStr, double pWidth, double pHeight)
	{
		_WebView = new RxWebView(pURLStr);

		double pDX = ModelSettings.ScaleUniform(0);
		double pDY = ModelSettings.ScaleUniform(0);
		double pW = pWidth  - pDX*2;
		double pH = pHeight - pDY*2;

		AbsoluteLayout.SetLayoutFlags(_WebView, AbsoluteLayoutFlags.None);
		AbsoluteLayout.SetLayoutBounds(_WebView, new Rectangle(0, 0, pW, pH));

		AbsoluteLayout pBaseLayout = new AbsoluteLayout{WidthRequest = pWidth, HeightRequest = pHeight};
		pBaseLayout.Children.Add(_WebView);

		SetBaseView(pBaseLayout);

		_WebView._WebView.RegisterCallback("ShowPage", pURL =>
		{
			Device.BeginInvokeOnMainThread(async () =>
			{	
				try
				{
					RxWebViewPopupPage pPage = new RxWebViewPopupPage(pURL, pURL);
					// Set before the push, so the OnDisappearing that the push triggers sees it
					// and leaves the web view open.
					_IsPopup = true;
					await Navigation.PushAsync(pPage);
				}
				catch (Exception)
				{
				}
			});
		});

		_WebView._WebView.RegisterCallback("OpenEmail", pURL =>
		{
			Device.OpenUri(new Uri(pURL));
		});
	}

}

public class RxWebViewPopupPage : RxSlimHeaderPage
{
	public RxKioskWebView _WebView;

	private bool _IsReturning = false;

	/// <summary>
	/// A zero header height lets the web view fill the full screen height.
	/// </summary>
	public RxWebViewPopupPage(string pNameStr, string pURLStr) : base(pNameStr, pURLStr, ModelSettings.ScaleY(0), RxColors.DESKTOP_BKG_COLOR)
	{
		Create(pURLStr, Preferences.ScreenWidth, Preferences.ScreenHeight);
	}

	protected override void OnAppearing()
	{
		RxStats.LogPage("Kiosk-Webview");

		base.OnAppearing();
		Open();
	}

	protected override void OnDisappearing()
	{
		base.OnDisappearing();

		Close();
		GC.Collect();
	}

	public async void Return()
	{
		if (_IsReturning == true)
		{
			return;
		}
		_IsReturning = true;

		await Navigation.PopAsync();
	}

	public async void ModalReturn()
	{
		if (_IsReturning == true)
		{
			return;
		}
		_IsReturning = true;

		await Navigation.PopModalAsync();
	}

	public void Open()
	{
		_WebView._WebView.Open();
		_IsReturning = false;
	}
	
	public void Close()
	{
		_WebView._WebView.Close();
	}

	public void Create(string pURLStr, double pWidth, double pHeight)
	{
		BackgroundColor = Color.Transparent;

		_WebView = new RxKioskWebView(pURLStr, pWidth, pHeight, async (RxKioskWebView pPage) => 
		{
			Device.BeginInvokeOnMainThread(async () =>
			{	
				// If this page is on top of the modal stack, it was shown modally and must be
				// popped with PopModalAsync; otherwise it comes off the normal navigation stack.
				if (Navigation.ModalStack.Count > 0 &&
					Navigation.ModalStack[Navigation.ModalStack.Count-1] == this)
				{
					ModalReturn();
				}
				else
				{
					Return();
				}
			});
		});

		double pDX = ModelSettings.ScaleUniform(0);
		double pDY = ModelSettings.ScaleUniform(0);
		double pYB = ModelSettings.ScaleUniform(0);
		double pW = pWidth  - pDX*2;
		double pH = pHeight - pYB*2;

		AbsoluteLayout.SetLayoutFlags(_WebView, AbsoluteLayoutFlags.None);
		AbsoluteLayout.SetLayoutBounds(_WebView, new Rectangle(0, pDY, pW, pH-pDY));

		AbsoluteLayout pBaseLayout = new AbsoluteLayout{WidthRequest = pWidth, HeightRequest = pHeight};
		pBaseLayout.Children.Add(_WebView);

		SetBaseView(pBaseLayout);
	
		// The inner RxWebView sits two levels down: RxKioskWebView._WebView is the RxWebView whose
		// own _WebView takes the callbacks.
		_WebView._WebView._WebView.RegisterCallback("ShowPage", pURL =>
		{
			Device.BeginInvokeOnMainThread(async () =>
			{	
				try
				{
					// No popup flag exists on this page, so it always closes its web view when the
					// new page covers it.
					RxKioskWebViewPage pPage = new RxKioskWebViewPage(pURL, pURL);
					await Navigation.PushAsync(pPage);
				}
				catch (Exception)
				{
				}
			});
		});

		_WebView._WebView._WebView.RegisterCallback("OpenEmail", pURL =>
		{
			Device.OpenUri(new Uri(pURL));
		});
	}
}

public class RxKioskWebView : ContentView
{
	public RxWebView _WebView;
	private RxFancyImageButton _Close;
	private Action<RxKioskWebView> _OnClose;

	public RxKioskWebView(string pURLStr, double pWidth, double pHeight, Action<RxKioskWebView> pOnClose)
	{
		_OnClose = pOnClose;
		Create(pURLStr, pWidth, pHeight);
	}

	public void Open(string pURLStr)
	{
		_WebView.Open(pURLStr);
	}
	
	public void Close()
	{
		_WebView.Close();
	}

	public void Create(string pURLStr, double pWidth, double pHeight)
	{
		BackgroundColor = Color.Transparent;

		double pCloseWidth  = ModelSettings.ScaleX(64.0f);
		double pCloseHeight = ModelSettings.ScaleX(64.0f);

		_WebView = new RxWebView(pURLStr)
		{
		};

		_Close = new RxFancyImageButton
		{
			BackgroundColor = Color.Transparent,
			BorderWidth = 0.0f, 
			BorderRadius = 0,
			Opacity = 0.0f, 
			WidthRequest = pCloseWidth,
			HeightRequest = pCloseHeight,
			Source = RxImageSource.FromFile("icCancel.png"),
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill
		};
		
		double pDX = ModelSettings.ScaleUniform(0);
		double pDY = ModelSettings.ScaleUniform(0);
		double pW = pWidth  - pDX*2;
		double pH = pHeight - pDY*2;

		AbsoluteLayout.SetLayoutFlags(_WebView, AbsoluteLayoutFlags.None);
		AbsoluteLayout.SetLayoutBounds(_WebView, new Rectangle(0, 0, pW, pH));

		AbsoluteLayout.SetLayoutFlags(_Close, AbsoluteLayoutFlags.None);
		// The button is pinned to the top-right corner; for example, if the width scales to 1024
		// and the button to 64, x is 960.
		AbsoluteLayout.SetLayoutBounds(_Close, new Rectangle(pW - pCloseWidth, pDY, pCloseWidth, pCloseHeight));

		AbsoluteLayout pBaseLayout = new AbsoluteLayout{WidthRequest = pWidth, HeightRequest = pHeight};
		pBaseLayout.Children.Add(_WebView);
		pBaseLayout.Children.Add(_Close);

		Content = pBaseLayout;
		
		_Close.Clicked += (sender, e) =>
		{
			ScreensaverPage.Touch();
			// The close callback pops a page, so it is posted to the main thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				if (_OnClose != null)
				{
					_OnClose(this);
				}
			});
		};

		_Close.Show();
	}
}
}
