// Stand-in for Xamarin.Forms' Android renderers: the base classes keep element and native control and pass on element changes; nothing is drawn.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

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
				lOld.PropertyChanged -= OnElementPropertyChanged;
			Element = (TElement)element;
			if (Element != null)
				Element.PropertyChanged += OnElementPropertyChanged;
			OnElementChanged(new ElementChangedEventArgs<TElement>(lOld, Element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
	}

	public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
	{
		public TNativeView Control { get; private set; }

		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
			AddView(control);
		}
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

	public class WebViewRenderer : ViewRenderer<WebView, AView>
	{
	}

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
