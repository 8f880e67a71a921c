// Stand-in for Xamarin.Forms' Android renderers: the base classes keep element and native control, pass on element changes, lay the native view out to the element's bounds and grant focus; a list makes its rows; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Xamarin.Forms.Internals;
using AListView = Android.Widget.ListView;
using AView = Android.Views.View;
using AWebView = Android.Webkit.WebView;
using WebView = Xamarin.Forms.WebView;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(Xamarin.Forms.Platform.Android.WebViewRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ListView), typeof(Xamarin.Forms.Platform.Android.ListViewRenderer))]

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public interface IVisualElementRenderer : IRegisterable
	{
		VisualElement Element { get; }
		ViewGroup ViewGroup { get; }
		void SetElement(VisualElement element);
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
	{
		public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement) { }
	}

	public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
	{
		protected VisualElementRenderer() : base(Forms.Context) { }

		public TElement Element { get; private set; }
		VisualElement IVisualElementRenderer.Element { get { return Element; } }
		public ViewGroup ViewGroup { get { return this; } }

		public void SetElement(VisualElement element)
		{
			var lOld = Element;
			if (lOld != null)
			{
				lOld.PropertyChanged -= OnPropertyChanged;
				lOld.FocusChangeRequested -= OnFocusChangeRequested;
			}
			Element = (TElement)element;
			if (Element != null)
			{
				Element.PropertyChanged += OnPropertyChanged;
				Element.FocusChangeRequested += OnFocusChangeRequested;
			}
			OnElementChanged(new ElementChangedEventArgs<TElement>(lOld, Element));
			UpdateLayout();
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

		void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "X" || e.PropertyName == "Y" || e.PropertyName == "Width" || e.PropertyName == "Height")
				UpdateLayout();
			OnElementPropertyChanged(sender, e);
		}

		// As Forms' renderers do, the native view takes the element's laid-out bounds, in pixels.
		void UpdateLayout()
		{
			if (Element == null || Element.Width < 0 || Element.Height < 0)
				return;
			float lDensity = global::Android.Content.Res.Resources.System.DisplayMetrics.Density;
			var lBounds = Element.Bounds;
			Layout((int)(lBounds.X * lDensity), (int)(lBounds.Y * lDensity), (int)(lBounds.Right * lDensity), (int)(lBounds.Bottom * lDensity));
		}

		// The native view takes or leaves focus at once, and the element's IsFocused follows.
		void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
		{
			e.Result = true;
			((IVisualElementController)Element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
		}
	}

	public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
	{
		public TNativeView Control { get; private set; }

		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
			AddView(control);
		}

		// The native control fills the renderer.
		protected override void OnLayout(bool changed, int l, int t, int r, int b) { Control?.Layout(0, 0, r - l, b - t); }
	}

	// The renderers that make their own native control do so when they get their element.
	public abstract class ControlRenderer<TView, TNativeView> : ViewRenderer<TView, TNativeView> where TView : View where TNativeView : AView
	{
		protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
		{
			if (Control == null && e.NewElement != null)
				SetNativeControl(CreateNativeControl());
		}

		protected abstract TNativeView CreateNativeControl();
	}

	/// <summary>
	/// These renderers only create their native control. Unlike the Xamarin.Forms renderers, they
	/// never copy the element's text, colors, images or other properties to it, and they do not
	/// follow changes to them.
	/// </summary>
	public class ButtonRenderer : ControlRenderer<Button, global::Android.Widget.Button>
	{
		protected override global::Android.Widget.Button CreateNativeControl() { return new global::Android.Widget.Button(Context); }
	}

	public class LabelRenderer : ControlRenderer<Label, TextView>
	{
		protected override TextView CreateNativeControl() { return new TextView(Context); }
	}

	public class EditorRenderer : ControlRenderer<Editor, EditText>
	{
		protected override EditText CreateNativeControl() { return new EditText(Context); }
	}

	public class EntryRenderer : ControlRenderer<Entry, EditText>
	{
		protected override EditText CreateNativeControl() { return new EditText(Context); }
	}

	public class PickerRenderer : ControlRenderer<Picker, EditText>
	{
		protected override EditText CreateNativeControl() { return new EditText(Context); }
	}

	public class DatePickerRenderer : ControlRenderer<DatePicker, EditText>
	{
		protected override EditText CreateNativeControl() { return new EditText(Context); }
	}

	public class TimePickerRenderer : ControlRenderer<TimePicker, EditText>
	{
		protected override EditText CreateNativeControl() { return new EditText(Context); }
	}

	public class ImageRenderer : ControlRenderer<Image, ImageView>
	{
		protected override ImageView CreateNativeControl() { return new ImageView(Context); }
	}

	// As Forms' own: the source is loaded into an Android web view, whose page started and finished reach the element as Navigating and Navigated; Eval goes to the web view's script evaluation.
	public class WebViewRenderer : ViewRenderer<WebView, AWebView>, IWebViewDelegate
	{
		public const string AssetBaseUrl = "file:///android_asset/";

		protected internal IWebViewController ElementController { get { return Element; } }

		protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
		{
			base.OnElementChanged(e);
			if (Control == null)
			{
				var lWebView = new AWebView(Context);
				lWebView.SetWebViewClient(GetWebViewClient());
				SetNativeControl(lWebView);
			}
			if (e.OldElement != null)
				((IWebViewController)e.OldElement).EvalRequested -= OnEvalRequested;
			if (e.NewElement != null)
				((IWebViewController)e.NewElement).EvalRequested += OnEvalRequested;
			Load();
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == WebView.SourceProperty.PropertyName)
				Load();
		}

		protected virtual WebViewClient GetWebViewClient() { return new FormsWebViewClient(this); }

		public void LoadHtml(string html, string baseUrl) { Control.LoadDataWithBaseURL(baseUrl ?? AssetBaseUrl, html, "text/html", "UTF-8", null); }
		public void LoadUrl(string url) { Control.LoadUrl(url); }

		void Load() { Element?.Source?.Load(this); }

		void OnEvalRequested(object sender, EvalRequested e) { Control.EvaluateJavascript(e.Script, null); }
	}

	public class FormsWebViewClient : WebViewClient
	{
		readonly WebViewRenderer _Renderer;
		WebNavigationResult _Result;

		public FormsWebViewClient(WebViewRenderer renderer) { _Renderer = renderer; }

		public override void OnPageStarted(AWebView view, string url, global::Android.Graphics.Bitmap favicon)
		{
			_Result = WebNavigationResult.Success;
			// A Cancel set by a Navigating handler is not acted on in this stub, whereas
			// Xamarin.Forms stops the page load for it. The stub also raises Navigating for pages
			// at AssetBaseUrl, which Xamarin.Forms skips.
			_Renderer.ElementController?.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url));
		}

		public override void OnReceivedError(AWebView view, ClientError errorCode, string description, string failingUrl) { _Result = WebNavigationResult.Failure; }

		public override void OnPageFinished(AWebView view, string url)
		{
			_Renderer.ElementController?.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, _Result));
		}
	}

	// As Android's list adapter does: the list's header, its items' cells (made from its templated items, grouped or not) and its footer,
	// their views given renderers and laid out as rows, one under the other; made again when the items, the header or the footer change.
	public class ListViewRenderer : ViewRenderer<ListView, AListView>
	{
		readonly List<(Cell Cell, View View)> _Rows = new List<(Cell, View)>();

		protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
		{
			base.OnElementChanged(e);
			if (Control == null)
				SetNativeControl(new AListView(Context));
			if (e.OldElement != null)
				((ITemplatedItemsView<Cell>)e.OldElement).TemplatedItems.CollectionChanged -= OnItemsChanged;
			if (e.NewElement != null)
				((ITemplatedItemsView<Cell>)e.NewElement).TemplatedItems.CollectionChanged += OnItemsChanged;
			MakeRows();
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "HeaderElement" || e.PropertyName == "FooterElement")
				MakeRows();
			else if (e.PropertyName == "Width" || e.PropertyName == ListView.RowHeightProperty.PropertyName || e.PropertyName == ListView.HasUnevenRowsProperty.PropertyName)
				LayoutRows();
		}

		void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) { MakeRows(); }

		void MakeRows()
		{
			Control.RemoveAllViews();
			_Rows.Clear();
			var lItems = ((ITemplatedItemsView<Cell>)Element).TemplatedItems;
			var lCells = new List<Cell>();
			for (int i = 0; i < lItems.Count; i++)
			{
				lCells.Add(lItems[i]);
				if (Element.IsGroupingEnabled)
					lCells.AddRange(lItems.GetGroup(i));
			}
			if (Element.HeaderElement is View lHeader)
				_Rows.Add((null, lHeader));
			// Only ViewCells that have a View become rows; text, image, switch and entry cells,
			// which Xamarin.Forms shows, are left out in this stub.
			_Rows.AddRange(lCells.OfType<ViewCell>().Where(c => c.View != null).Select(c => ((Cell)c, c.View)));
			if (Element.FooterElement is View lFooter)
				_Rows.Add((null, lFooter));
			foreach (var lRow in _Rows)
			{
				Platform.Attach(lRow.View);
				Control.AddView(Platform.GetRenderer(lRow.View).ViewGroup);
			}
			LayoutRows();
		}

		// A row is as high as its cell's height, else the list's row height, else as its view asks.
		void LayoutRows()
		{
			if (Element.Width < 0)
				return;
			double lY = 0;
			foreach (var lRow in _Rows)
			{
				double lHeight = lRow.Cell?.RenderHeight ?? -1;
				if (lHeight <= 0)
					lHeight = lRow.View.Measure(Element.Width, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request.Height;
				lRow.View.Layout(new Rectangle(0, lY, Element.Width, lHeight));
				lY += lHeight;
			}
		}
	}

	/// <summary>
	/// FrameRenderer, NavigationRenderer and TabbedRenderer add no native content of their own,
	/// unlike Xamarin.Forms, whose renderers build the frame's card, the navigation bar and the
	/// tabs.
	/// </summary>
	public class FrameRenderer : VisualElementRenderer<Frame>
	{
	}

	public class NavigationRenderer : VisualElementRenderer<NavigationPage>
	{
	}

	public class TabbedRenderer : VisualElementRenderer<TabbedPage>
	{
	}

	public class ScrollViewRenderer : global::Android.Widget.ScrollView, IVisualElementRenderer
	{
		HorizontalScrollView hScrollView;

		public ScrollViewRenderer() : base(Forms.Context) { }

		public VisualElement Element { get; private set; }
		public ViewGroup ViewGroup { get { return this; } }

		/// <summary>
		/// In this stub SetElement only keeps the element and, for a non-vertical orientation, adds
		/// one HorizontalScrollView. Unlike the Xamarin.Forms renderer, it does not follow property
		/// changes, does not lay out or show the content, and does not scroll.
		/// </summary>
		public void SetElement(VisualElement element)
		{
			var lOld = Element;
			Element = element;
			if (element is ScrollView lScrollView && lScrollView.Orientation != ScrollOrientation.Vertical && hScrollView == null)
				AddView(hScrollView = new HorizontalScrollView(Context));
			OnElementChanged(new VisualElementChangedEventArgs(lOld, element));
		}

		protected virtual void OnElementChanged(VisualElementChangedEventArgs e) { }
	}

	class DefaultRenderer : VisualElementRenderer<VisualElement>
	{
	}

	public static class Platform
	{
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<VisualElement, IVisualElementRenderer> _Renderers = new System.Runtime.CompilerServices.ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

		// The renderer registered for the element's type (by ExportRenderer), else a plain one.
		public static IVisualElementRenderer CreateRenderer(VisualElement element)
		{
			var lRenderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element) ?? new DefaultRenderer();
			lRenderer.SetElement(element);
			return lRenderer;
		}

		// The element and each element under it get their renderer, as the renderers of their parents make them.
		internal static void Attach(Element element)
		{
			if (element is VisualElement lVisual && GetRenderer(lVisual) == null)
				SetRenderer(lVisual, CreateRenderer(lVisual));
			foreach (var lChild in ((IElementController)element).LogicalChildren.ToList())
				Attach(lChild);
		}

		public static IVisualElementRenderer GetRenderer(VisualElement bindable)
		{
			return _Renderers.TryGetValue(bindable, out var lRenderer) ? lRenderer : null;
		}

		// An element with a renderer is on the platform: its alerts, layout and measures go through.
		public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value)
		{
			_Renderers.AddOrUpdate(bindable, value);
			bindable.IsPlatformEnabled = value != null;
		}
	}

	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid(this Color self)
		{
			return global::Android.Graphics.Color.Argb((int)(self.A * 255), (int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255));
		}
	}
}
