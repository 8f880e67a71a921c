/*
 * Draws a horizontal progress bar from three BoxViews stacked in an AbsoluteLayout: an outer
 * border box, a background box inset by the border size, and a bar box inset once more. Create
 * works out these three rectangles and stores the bar's origin and full size. SetProgress then
 * resizes only the bar's width against that stored size. The constructor builds the layout at the
 * origin and then empties the bar.
 */
using Xamarin.Forms;

namespace Dementia
{
	public class RxProgressbar : ContentView
	{

		public Color _BorderColor = RxColors.HEADER_TEXT_COLOR;
		public Color _InternalColor = RxColors.HEADER_BKG_COLOR;
		public Color _BarColor = RxColors.HEADER_TEXT_COLOR;

		double _BarX = 0;
		double _BarY = 0;
		double _BarHeight = 0;
		double _BarWidth = 0;
		/// <summary>
		/// Each inset takes this amount off every side, so each nesting level is 2 × _BorderSize
		/// narrower and shorter.
		/// </summary>
		double _BorderSize = ModelSettings.ScaleUniform(4);

		BoxView _BorderBox=null;
		BoxView _InnerBox=null;
		BoxView _BarBox = null;

		double _InternalWidth=0;

		public RxProgressbar(double pWidth, double pHeight)

		{
			Create (0, 0, pWidth, pHeight);



			// Create gives the bar its full size, so it is reset to zero width here and the bar
			// starts empty.
			SetProgress (0);





		}

		public void SetProgress(double pValue)
		{

			AbsoluteLayout.SetLayoutFlags( _BarBox, AbsoluteLayoutFlags.None);
			// pValue is a fraction of the full bar width and is not clamped. For example, 0.5 on a
			// 184-wide bar gives a width of 92.
			AbsoluteLayout.SetLayoutBounds( _BarBox, new Rectangle(_BarX,_BarY,pValue*_BarWidth,_BarHeight));


		}



		public void Create (double pX, double pY, double pWidth, double pHeight)
		{
			_BorderBox = new BoxView()
			{
				WidthRequest = pWidth,
				HeightRequest = pHeight,
				BackgroundColor = _BorderColor
			};
			_InnerBox = new BoxView()
			{
				WidthRequest = pWidth,
				HeightRequest = pHeight,
				BackgroundColor = _InternalColor
			};
			_BarBox = new BoxView()
			{
				WidthRequest = pWidth,
				HeightRequest = pHeight,
				BackgroundColor = _BarColor
			};




			double X = pX, Y = pY, W = pWidth, H = pHeight;
			AbsoluteLayout.SetLayoutFlags( _BorderBox, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds( _BorderBox, new Rectangle(X, Y, W, H));

			// Worked example with a border of 4 and a 200×40 control: the background box is at
			// (4,4) with size 192×32, and the bar is at (8,8) with size 184×24.
			X += _BorderSize;
			Y += _BorderSize;
			W -= 2*_BorderSize;
			H -= 2*_BorderSize;

			AbsoluteLayout.SetLayoutFlags( _InnerBox, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds( _InnerBox, new Rectangle(X, Y, W, H));

			X += _BorderSize;
			Y += _BorderSize;
			W -= 2*_BorderSize;
			H -= 2*_BorderSize;

			AbsoluteLayout.SetLayoutFlags( _BarBox, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds( _BarBox, new Rectangle(X, Y, W, H));

			_BarX = X;
			_BarY = Y;
			_BarWidth = W;
			_BarHeight = H;
			// The order of the children sets the drawing order, so the bar is drawn over the
			// background, which is drawn over the border.
			this.Content =
				new AbsoluteLayout  
					{ 
					WidthRequest = pWidth,
					HeightRequest = pHeight,
						Children = { _BorderBox, _InnerBox,_BarBox }
				}
						;


		
				
		
		}

	}
}
