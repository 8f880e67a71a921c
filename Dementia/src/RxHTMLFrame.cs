using System;
using System.Globalization;
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// Builds one absolutely placed HTML block (a div) of the kiosk and media pages: its place and
    /// size in page pixels, a CSS class, a background colour and the inner HTML in _ContentStr.
    /// </summary>
    public class RxHTMLFrame
    {
        public double _X;
        public double _Y;
        public double _Width;
        public double _Height;
        public string _ClassStr = string.Empty;
        public string _ContentStr = string.Empty;
        public Color _BackgroundColor = Color.Transparent;

        /// <summary>
        /// pParent is the frame this one is drawn in; the callers build top-level frames (null).
        /// </summary>
        public RxHTMLFrame(RxHTMLFrame pParent, double pX, double pY, double pWidth, double pHeight)
        {
            _X = pX;
            _Y = pY;
            _Width = pWidth;
            _Height = pHeight;
        }

        public string GetStr()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "<div class=\"{0}\" style=\"position:absolute;left:{1:0}px;top:{2:0}px;width:{3:0}px;height:{4:0}px;background-color:rgba({5},{6},{7},{8:0.##});\">{9}</div>",
                _ClassStr, _X, _Y, _Width, _Height,
                (int)(_BackgroundColor.R * 255), (int)(_BackgroundColor.G * 255), (int)(_BackgroundColor.B * 255), _BackgroundColor.A, _ContentStr);
        }
    }
}
