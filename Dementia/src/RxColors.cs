/*
 * Defines the app's shared colour palette as public static Color fields, plus a helper that can
 * turn a colour grey. Most entries are opaque RGB values, and a few derive from or alias earlier
 * entries, so the initialisers depend on their textual order. The fields are mutable, and since
 * Color is a struct, an alias holds a copy taken at type initialisation and does not follow later
 * changes to its source field.
 */
using Xamarin.Forms;

namespace Dementia
{
	public class RxColors
	{
		public static Color MOBILE_TAB_COLOR = Color.FromRgb(12,183,147);
		public static Color MOBILE_TAB_COLOR_LIGHT = Color.FromRgb(155,213,198);
		public static Color MOBILE_TAB_SELECT_COLOR = Color.FromRgb(222,116,28);
		public static Color MOBILE_TAB_DISABLE_COLOR = Color.FromRgb(134,134,134);
		public static Color MOBILE_TAB_DISABLE_COLOR_LIGHT = Color.FromRgb(218,218,218);
		public static Color MOBILE_TAB_TEXT_COLOR = Color.FromRgb(255,255,255);
		public static Color MOBILE_HEADER_TEXT_COLOR = Color.FromRgb(58,58,56);
		public static Color MOBILE_HEADER_TEXT_COLOR_LIGHT = Color.FromRgb(62,62,62);
		public static Color MOBILE_EDIT_BKG_COLOR = Color.FromRgb(217,234,228);
		public static Color MOBILE_EDIT_TEXT_COLOR = Color.FromRgb(1,1,1);
		public static Color MOBILE_GROUP_COLOR = Color.FromRgb(131,204,184);
		public static Color MOBILE_LOG_BKG_COLOR = Color.FromRgb(234,245,241);
		public static Color MOBILE_LOG_TIME_COLOR = Color.FromRgb(255,255,255);
		public static Color MOBILE_MOMENT_PHOTO_BKG_COLOR = Color.FromRgb(179,226,208);
		/// <summary>
		/// AddLuminosity with 0 leaves the lightness as is, so these come out as HSL round-trips of
		/// the tab colours above.
		/// </summary>
		public static Color MOBILE_BUTTON_COLOR = MOBILE_TAB_COLOR.AddLuminosity(0f);
		public static Color MOBILE_BUTTON_SELECT_COLOR = MOBILE_TAB_SELECT_COLOR.AddLuminosity(0f);


		public static Color HEADER_ZORGER_BKG_COLOR = Color.FromRgb(201,109,84);
		public static Color HEADER_BKG_COLOR = Color.FromRgb(12,182,147);
		public static Color HEADER_BKG_COLOR2 = Color.FromRgb(13,131,113);
		public static Color HEADER_TEXT_COLOR = Color.FromRgb(250,250,250);
		public static Color FOOTER_BKG_COLOR = Color.FromRgb(93,110,111);
		public static Color DESKTOP_BKG_COLOR = Color.FromRgb(233, 245, 241);
		/// <summary>
		/// Alpha 120 of 255 gives about 47 percent opacity, and the 200 used below about 78
		/// percent, so content behind these backgrounds shows through.
		/// </summary>
		public static Color ACTIVITY_BKG_COLOR = Color.FromRgba(80,80,80,120);
		public static Color MOMENT_INFO_BKG_COLOR = Color.FromRgba(12,182,147,120);
		public static Color MOMENT_INFO_BKG_COLOR2 = Color.FromRgba(12,182,147,200);
		public static Color MOMENT_TEXT_COLOR = Color.FromRgb(220,220,220);
		public static Color MOMENT_TEXT_ACTIVE_COLOR = Color.FromRgb(220,220,220);
		public static Color GAME_TEXT_COLOR = Color.FromRgb(20, 20, 20);
		public static Color GAME_TEXT_ACTIVE_COLOR = Color.FromRgb(220, 20, 20);

		public static Color DESKTOP_TEXT_COLOR = Color.FromRgb(76, 92, 92);
		public static Color DESKTOP_WINDOW1_COLOR = Color.FromRgb(193, 228, 215);
		public static Color DESKTOP_WINDOW2_COLOR = Color.FromRgb(212, 236, 226);
		/// <summary>
		/// Adds 0.01 to the HSL lightness of DESKTOP_WINDOW1_COLOR, a barely brighter shade.
		/// </summary>
		public static Color DESKTOP_WINDOW3_COLOR = DESKTOP_WINDOW1_COLOR.AddLuminosity(0.01);
		public static Color BUTTON_BKG_COLOR = Color.FromRgb(12, 182, 147);
		/// <summary>
		/// Static fields initialise top to bottom, so each alias here refers to a field declared
		/// above it; one declared below would still hold default(Color) at this point.
		/// </summary>
		public static Color BUTTON_TEXT_COLOR = HEADER_TEXT_COLOR;
		public static Color MENUBUTTON_BKG_COLOR = Color.FromRgb(155, 213, 196);
		public static Color MENUBUTTON_TEXT_COLOR = Color.FromRgb(59, 64, 68);
		public static Color MENUBUTTON1_BKG_COLOR = HEADER_BKG_COLOR;
		public static Color MENUBUTTON1_TEXT_COLOR = Color.FromRgb(250, 250, 250);
		public static Color MENUBUTTON2_BKG_COLOR = DESKTOP_BKG_COLOR;
		public static Color MENUBUTTON2_TEXT_COLOR = DESKTOP_TEXT_COLOR;
		public static Color MENUBUTTON2_BORDER_COLOR = FOOTER_BKG_COLOR;
		public static Color MENUBUTTON3_BKG_COLOR = DESKTOP_WINDOW2_COLOR;
        public static Color MENUBUTTON3_TEXT_COLOR = DESKTOP_TEXT_COLOR;
        public static Color MENUTAB_COLOR = Color.FromRgb(155, 213, 196);
		public static Color MENUTAB_SELECT_COLOR = DESKTOP_BKG_COLOR;
		public static Color MENUTAB_TEXT_COLOR = Color.FromRgb(12,182,147);
		public static Color MENUTAB_SELECT_TEXT_COLOR = Color.FromRgb(12, 182, 147);
		public static Color MENUTAB2_COLOR = Color.FromRgb(120, 193,188);
		public static Color MENUTAB2_TEXT_COLOR = Color.FromRgb(243, 254, 248);
		public static Color MENUTAB2_SELECT_COLOR = Color.FromRgb(122, 150, 146);
		public static Color MENUTAB2_SELECT_TEXT_COLOR = Color.FromRgb(215, 231, 224);


		public static Color PHOTO_HEADER_BKG_COLOR = Color.FromRgb(141, 180, 193);
		public static Color PHOTO_FOOTER_BKG_COLOR = Color.FromRgb(75,70,71);
		public static Color PHOTO_DESKTOP_BKG_COLOR = Color.FromRgb(94,111,111);
		public static Color PHOTO_DESKTOP2_BKG_COLOR = Color.FromRgb(110,126,126);
		public static Color TABLE_ROW0_COLOR = Color.FromRgb(180, 223, 209);
		public static Color TABLE_ROW0_TEXT_COLOR = Color.FromRgb(20, 20, 20);
		public static Color TABLE_ROW1_COLOR = Color.FromRgb(228, 243, 237);
		public static Color TABLE_ROW1_TEXT_COLOR = Color.FromRgb(20, 20, 20);
		public static Color TABLE_COLOM0_COLOR = Color.FromRgb(212, 236, 226);
		public static Color TABLE_COLOM1_COLOR = Color.FromRgb(228, 243, 237);
		public static Color TABLE_COLOM2_COLOR = Color.FromRgb(155, 213, 196);
		public static Color TABLE_COLOM3_COLOR = Color.FromRgb(192, 228, 217);

		public static Color WEEKDAY_ITEMBKG_COLOR = Color.FromRgb(183, 224, 211);

		public static Color AGENDATYPE_DOKTER = Color.FromRgb(222,118,28);
		public static Color AGENDATYPE_ZIEKENHUIS = Color.FromRgb(135,77,133);
		public static Color AGENDATYPE_MEDICIJNEN = Color.FromRgb(168,137,82);
		public static Color AGENDATYPE_VERJAARDAG = Color.FromRgb(74,146,106);
		public static Color AGENDATYPE_MAALTIJD = Color.FromRgb(116,130,19);
		public static Color AGENDATYPE_VUILNIS = Color.FromRgb(57,125,176);
		public static Color AGENDATYPE_ACTIVITEIT = Color.FromRgb(189,79,83);
		public static Color AGENDATYPE_ALLES = Color.FromRgb(119,120,123);
		public static Color AGENDATYPE_ANDERS = Color.FromRgb(100,171,175);


		/// <summary>
		/// These reuse AGENDATYPE_VUILNIS and TABLE_ROW0_COLOR, so both pending states look alike
		/// on screen, yet each is a separate field that can be reassigned on its own.
		/// </summary>
		public static Color FRIENDS_ACTIVE_PATIENT = AGENDATYPE_VUILNIS;
		public static Color FRIENDS_TEXT_COLOR = DESKTOP_TEXT_COLOR;
		public static Color FRIENDS_ACCEPTED = DESKTOP_WINDOW2_COLOR;
		public static Color FRIENDS_PENDING = TABLE_ROW0_COLOR;
		public static Color FRIENDS_INREQUEST = TABLE_ROW0_COLOR;
		public static Color FRIENDS_SELECTED = Color.White;
		public static Color FRIENDS_NORMAL = DESKTOP_TEXT_COLOR;
		public static Color FRIENDS_TEXT_PENDING = Color.FromRgb(130,130,130);
		/// <summary>
		/// Copy of FRIENDS_TEXT_PENDING, 130 on each channel.
		/// </summary>
		public static Color GRAY = FRIENDS_TEXT_PENDING;

		public static Color WARNING_LEVEL1 = Color.FromRgb(250, 20, 20);
		public static Color WARNING_LEVEL2 = Color.FromRgb(250, 180, 20);
		public static Color WARNING_LEVEL3 = Color.FromRgb(150, 110, 10);

		/// <summary>
		/// Returns pColor unchanged unless pBool is true.
		/// </summary>
		public static Color GrayScale(Color pColor,bool pBool = false)
		{
			if (pBool) {
				// Channels are doubles from 0 to 1 and are averaged evenly: R 0.3, G 0.6, B 0.9
				// give 0.6 on every channel; FromRgb sets alpha to 1, so any transparency in
				// pColor is dropped.
				double gray = (pColor.R + pColor.B + pColor.G) / 3;
				return  Color.FromRgb (gray, gray, gray);
			}
			return  pColor;
		}

	}
}
