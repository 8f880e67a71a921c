/*
 * Shows the puzzle's words as a vertical stack of labels in list order. GetLabel matches
 * case-insensitively and returns the first hit. Strike recolours a found word green in a smaller
 * font, and RemoveWord takes a label out of the stack.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Dementia
{	
	public class RxWoorzoekerList : ContentView {

		StackLayout 			_Layout;
		List<Label>				_WordLabels = new List<Label>();

		public RxWoorzoekerList( List<string> pList, double pWidth  ) {
			_Layout = new StackLayout ();
			double posX = 0;
			double posY = 0;
			double height = RxFonts.FontsizeM * 2;
			foreach (string wordStr in pList) {
				var label = new Label {
					WidthRequest = pWidth,
					HeightRequest = height,
					Text = wordStr,
					TextColor = RxColors.FRIENDS_TEXT_COLOR,
					FontSize = RxFonts.FontsizeL,
				};
				AbsoluteLayout.SetLayoutFlags (label, AbsoluteLayoutFlags.None);
				AbsoluteLayout.SetLayoutBounds (label, new Rectangle (posX, posY, pWidth, height));
				_Layout.Children.Add (label);
				_WordLabels.Add (label);
				posX = 0;
				posY += height;
			}
			Content = _Layout;
		}

		public Label GetLabel(string pWordStr) {
			foreach (Label l in _WordLabels) {
				string sup = l.Text.ToUpper ();
				if (sup == pWordStr.ToUpper ()) {
					return l;
				}
			}
			return null;
		}

		public void Strike(string pWordStr) {
			var label = GetLabel (pWordStr);
			if (label != null) {
				label.TextColor = Color.Green;
				label.FontSize = RxFonts.FontsizeM;
			}
		}

		/// <summary>
		/// The label stays in _WordLabels, so later lookups still return it.
		/// </summary>
		public void RemoveWord(string pWordStr) {
			var label = GetLabel (pWordStr);
			if (label != null) {
				_Layout.Children.Remove (label);
			}
		}
	}
}
