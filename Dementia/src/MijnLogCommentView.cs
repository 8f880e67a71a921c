/*
 * Builds one log entry row as a three-column grid: the owner's circular profile picture on the
 * left, the owner name with category and the comment text in the middle, and the entry time on the
 * right. A transparent overlay covers the whole row and handles taps; when the current user has
 * both agenda rights, it plays a short press animation and opens AddLogPage for this entry. The
 * list passed in is handed on to that page along with the entry.
 */
using Xamarin.Forms;

namespace Dementia {
	public class MijnLogCommentView : Xamarin.Forms.Grid {
		private Userlog _Log;
		private System.Collections.Generic.List<MijnLogItem> _LogList;
		private MijnLogItem _LogItem;
		private XLabs.Forms.Controls.CircleImage _ProfielImage;
		private Xamarin.Forms.Label mTitle;
		private Xamarin.Forms.Label mDate;
		private Xamarin.Forms.ContentView mTimeBkg;
		private Xamarin.Forms.ContentView mLogBkg;
		private Xamarin.Forms.ContentView mProfileBkg;
		private Xamarin.Forms.Label mCategory;
		private Xamarin.Forms.StackLayout mCommentLayout;

		public MijnLogCommentView(MijnLogItem pLog, System.Collections.Generic.List<MijnLogItem> pLogList) {
			_LogItem = pLog;
			// The Userlog is read from the item up front so the null check below can cover item,
			// log and list in one test.
			_Log = (pLog != null) ? pLog.Userlog : null;
			_LogList = pLogList;

			// If any input is missing, the constructor stops here and the view stays an empty grid
			// with no rows, columns or children.
			if (_LogItem == null || _Log == null || _LogList == null) {
				return;
			}

			double col1 = ModelSettings.ScaleUniform(100);
			double height = ModelSettings.ScaleY(100);
			double col3 = ModelSettings.ScaleY(90);
			this.BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR;
			this.ColumnSpacing = 0;
			this.RowSpacing = 0;
			this.HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill;
			this.VerticalOptions = Xamarin.Forms.LayoutOptions.Start;
			// The single row is a star row, so its height follows the stacked comment text rather
			// than a fixed value.
			this.RowDefinitions.Add(new Xamarin.Forms.RowDefinition() { Height = new Xamarin.Forms.GridLength(height, Xamarin.Forms.GridUnitType.Star) });
			// Left column is a fixed width sized for the profile image; the middle star column
			// takes all remaining width; the right column is a fixed width for the time.
			this.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition() { Width = new Xamarin.Forms.GridLength(col1, Xamarin.Forms.GridUnitType.Absolute) });
			this.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition() { Width = new Xamarin.Forms.GridLength(100, Xamarin.Forms.GridUnitType.Star) });
			this.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition() { Width = new Xamarin.Forms.GridLength(col3, Xamarin.Forms.GridUnitType.Absolute) });

			Xamarin.Forms.Color color = RxColors.TABLE_COLOM2_COLOR;
			// The image is the column width minus padding on each side and is moved down by one
			// padding, so it sits inside the left column with an equal margin on top and at the
			// sides.
			_ProfielImage = new XLabs.Forms.Controls.CircleImage() {
				TranslationY = Preferences._Padding,
				HeightRequest = col1 - (Preferences._Padding * 2),
				WidthRequest = col1 - (Preferences._Padding * 2),
				Source = RxImageSource.FromUri(new System.Uri(_Log.OwnerImage)),
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Start,
				Aspect = Xamarin.Forms.Aspect.Fill
			};
			this.mProfileBkg = new Xamarin.Forms.ContentView() { BackgroundColor = color, HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill, VerticalOptions = Xamarin.Forms.LayoutOptions.Fill, Content = _ProfielImage };


			// The heading joins the owner name and the readable category name, for example "Name -
			// Category", by casting the stored category number to the TLogCategory enum.
			mCategory = new RxLabel() {
				Text = _Log.OwnerName + " - " + ModelData.ConvertToString((ModelData.TLogCategory)_Log.Category),
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
				VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
				LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Start
			};

			mTitle = new Xamarin.Forms.Label() {
				Text = _Log.Comments,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
				VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill,
				VerticalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand,
				LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap
			};
			this.mCommentLayout = new Xamarin.Forms.StackLayout() { Padding = Preferences._PaddingLarge };
			this.mCommentLayout.Children.Add(this.mCategory);
			this.mCommentLayout.Children.Add(this.mTitle);

			this.mDate = new Xamarin.Forms.Label() {
				Text = (_Log != null) ? RxUtils.GetTimeString(_Log.Date) : string.Empty,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeTime,
				HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
				VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
				LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap,
				VerticalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand
			};
			this.mTimeBkg = new Xamarin.Forms.ContentView() { BackgroundColor = color, HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill, VerticalOptions = Xamarin.Forms.LayoutOptions.Fill, Padding = new Xamarin.Forms.Thickness(Preferences._Padding), Content = mDate };

			this.mLogBkg = new Xamarin.Forms.ContentView() { BackgroundColor = Xamarin.Forms.Color.Transparent, HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill, VerticalOptions = Xamarin.Forms.LayoutOptions.Fill };
			// Taps go to the overlay, which is added last and spans every column, so a tap
			// anywhere on the row reaches this command.
			this.mLogBkg.GestureRecognizers.Add(new Xamarin.Forms.TapGestureRecognizer() {
				Command = new Xamarin.Forms.Command(async (o) => {
					ScreensaverPage.Touch();
					ScreensaverPage.Touch();

					// Only users holding both agenda rights get the animation and the edit page;
					// for anyone else the tap does nothing further.
					if (AccountService.Instance.User.RechtenAgenda && AccountService.Instance.User.RechtenAgendaEdit) {
						// Shrinks to 95% and returns to full size, 50 ms each way, as visual press
						// feedback.
						await this.ScaleTo(0.95, 50, Xamarin.Forms.Easing.CubicOut);
						await this.ScaleTo(1.00, 50, Xamarin.Forms.Easing.CubicIn);

						Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
						// A 60 ms pause lets the loading indicator appear before the new page is
						// built and pushed.
						await System.Threading.Tasks.Task.Delay(60);
						// The last argument is true when the log belongs to someone other than the
						// current user.
						await base.Navigation.PushAsync(new AddLogPage(_Log.Date, pLogList, _LogItem, (_Log.OwnerId != AccountService.Instance.User.Id)));
					}
				})
			});


			this.Children.Add(this.mProfileBkg, 0, 0);
			this.Children.Add(this.mTimeBkg, 2, 0);
			this.Children.Add(this.mCommentLayout, 1, 0);

			// Columns 0 up to 3 and rows 0 up to 1 are end-exclusive spans, so the overlay covers
			// all three columns of the single row.
			this.Children.Add(this.mLogBkg, 0, 3, 0, 1);

		}
	}
}
