/*
 * Lets a user set a new password with a confirmation code, using two masked password entries and a
 * code entry in a scrollable panel between a header row and a two-button bar. Typing in an entry
 * resets its label to normal color and text, while CheckInputValid marks missing or mismatched
 * fields red with an asterisk. Save validates, gets an email from ModelData._LastEnteredEmail or a
 * prompt, and calls AccountService.AccountChangePassword; success signs out and pops to root,
 * failure maps AccountService.ErrorCode to an alert. Cancel pops the page, guarded by _IsReturning
 * so it happens once.
 */
using Acr.UserDialogs;
using System;
using Xamarin.Forms;
using XLabs.Forms.Controls;


namespace Dementia
{
	/// <summary>
	/// mobile device: Wachtwoord page
	/// </summary>
	class MobileWachtwoordPage : ContentPage
	{
		/// <summary>
		/// Confirmation code entry; OnCodeChangedEvent keeps its value uppercase and at most six
		/// characters long.
		/// </summary>
		private RxLabelEntry	mEntryCode;
		private RxLabelEntry	mEntryPassword;
		private RxLabelEntry	mEntryPasswordRepeat;
		private RxImageButton	PreviousBtn;
		private RxImageButton	NextBtn;

		/// <summary>
		/// Panel holding the description labels and all three entries; it becomes the content of
		/// the scroll view in row 1 of the root grid.
		/// </summary>
		private RxOptionContentView		_Password;
		/// <summary>
		/// Set by InternalReturn before popping and never cleared here, so later Cancel taps on the
		/// same page instance do nothing.
		/// </summary>
		private bool					_IsReturning;
		/// <summary>
		/// Initializes a new instance of the <see cref="MobileWachtwoordPage"/> class.
		/// </summary>
		public MobileWachtwoordPage()
		{
			// Title is assigned first because the header built below copies it into its Subtitle.
			Title						= Strings.EditPassword;
			// The system navigation bar is hidden; the MobileChatHeader placed in row 0 of the
			// root grid takes its place.
			NavigationPage.SetHasNavigationBar(this, false);
			//
			var lfontSize				= RxFonts.FontsizeMPlus;
			var lheaderHeight			= ModelSettings.ScaleUniform(300);
			var lheader					= new MobileChatHeader{ Title = string.Empty, Subtitle = Title };
			lheader.EnableClock(false);
			//
			mEntryCode = new RxLabelEntry
			{
				Text					= Strings.ConfirmCode,
				ValueText				= string.Empty,
				Placeholder				= Strings.Bevestigingscode,
				TextColor				= RxColors.DESKTOP_TEXT_COLOR,
				FontFamily				= "DIN-Medium",
				FontSize				= lfontSize,
				FontFamilyEntry			= "DIN-Regular",
				FontSizeEntry			= lfontSize,
				ValueHeightRequest		= RxFonts.LabelSizeMPlus,
				Orientation				= XLabs.Enums.ImageOrientation.ImageOnBottom,
				HorizontalOptions		= LayoutOptions.Fill,
				VerticalOptions			= LayoutOptions.Start,
				OnTextChanged			= OnCodeChangedEvent
			};
			// IsPassword masks the input; typing calls OnPasswordChangedEvent, which removes any
			// red error marking.
			mEntryPassword = new RxLabelEntry
				{
					IsPassword				= true,
					Text					= Strings.PasswordMin,
					ValueText				= string.Empty,
					Placeholder				= Strings.EntryPassword,
					TextColor				= RxColors.DESKTOP_TEXT_COLOR,
					FontFamily				= "DIN-Medium",
					FontSize				= lfontSize,
					FontFamilyEntry			= "DIN-Regular",
					FontSizeEntry			= lfontSize,
					ValueHeightRequest		= RxFonts.LabelSizeMPlus,
					Orientation				= XLabs.Enums.ImageOrientation.ImageOnBottom,
					HorizontalOptions		= LayoutOptions.Fill,
					VerticalOptions			= LayoutOptions.Start,
					OnTextChanged			= OnPasswordChangedEvent
				};
				mEntryPasswordRepeat = new RxLabelEntry
				{
					IsPassword				= true,
					Text					= Strings.PasswordVerify,
					ValueText				= string.Empty,
					Placeholder				= Strings.EntryPasswordVerify,
					TextColor				= RxColors.DESKTOP_TEXT_COLOR,
					FontFamily				= "DIN-Medium",
					FontSize				= lfontSize,
					FontFamilyEntry			= "DIN-Regular",
					FontSizeEntry			= lfontSize,
					ValueHeightRequest		= RxFonts.LabelSizeMPlus,
					Orientation				= XLabs.Enums.ImageOrientation.ImageOnBottom,
					HorizontalOptions		= LayoutOptions.Fill,
					VerticalOptions			= LayoutOptions.Start,
					OnTextChanged			= OnPasswordVerifyChangedEvent
				};
				var lpageInitial			= this;

				_Password = new RxOptionContentView
				{
					BackgroundColor			= RxColors.TABLE_COLOM1_COLOR,
					TitleText				= Strings.EditPassword,
					TitleColor				= RxColors.TABLE_COLOM2_COLOR,
					TitleTextColor			= RxColors.DESKTOP_TEXT_COLOR,
					HorizontalTitleAlignment = TextAlignment.Center,
					VerticalOptions			= LayoutOptions.Fill,
					ContentView = new StackLayout
					{
						Padding				= new Thickness(ModelSettings.ScaleUniform(10)),
						VerticalOptions		= LayoutOptions.Fill,
						Children =
						{
							new StackLayout
							{
								Orientation		= StackOrientation.Vertical,
								VerticalOptions	= LayoutOptions.Fill,
								Children		=
								{
									new Label	{ Text						= Strings.PasswordEditDesc + "\n", 
										          TextColor					= RxColors.DESKTOP_TEXT_COLOR, FontFamily	= "DIN-Regular", FontSize	= lfontSize, 
										          LineBreakMode				= LineBreakMode.WordWrap, VerticalTextAlignment = TextAlignment.Center,
										          HorizontalOptions			= LayoutOptions.Start, VerticalOptions		= LayoutOptions.Start
									},
									mEntryPassword,
									mEntryPasswordRepeat,
									new Label	{ Text						= "\n\n" + Strings.AskConfirmCodeDlgDescription + "\n", 
										          TextColor					= RxColors.DESKTOP_TEXT_COLOR, FontFamily	= "DIN-Regular", FontSize	= lfontSize, 
										          LineBreakMode				= LineBreakMode.WordWrap, VerticalTextAlignment = TextAlignment.Center,
										          HorizontalOptions			= LayoutOptions.Start, VerticalOptions		= LayoutOptions.Start
									},
									mEntryCode
								}
							},
							new ContentView { HeightRequest	= ModelSettings.ScaleUniform(1) }
						}
					}
				};
				// Chains the entries in their on-screen order: password, then repeat, then code.
				mEntryPassword.Next			= mEntryPasswordRepeat;
				mEntryPasswordRepeat.Next	= mEntryCode;
				// The code entry ends the chain, so completing it only removes focus; saving still
				// needs the Save button.
				mEntryCode.Entry.Completed += (sender, e) => 
				{
					mEntryCode.Entry.Unfocus();
				};
				//
				// PreviousBtn
				PreviousBtn					= new RxImageButton
				{
					Padding					= Preferences._PaddingSmall, BackgroundColor	= RxColors.MOBILE_TAB_COLOR, 
					BorderWidth				= 0, BorderRadius				= 0, Text			= Strings.CANCEL, TextColor		= RxColors.HEADER_TEXT_COLOR, 
					FontFamily				= "DIN-Regular", FontSize				= RxFonts.FontsizeM,
					HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End,
					IconSource				= RxImageSource.FromFile("iccancel2.png"), 
					IconHeightRequest		= ModelSettings.ScaleUniform(50),	IconWidthRequest= ModelSettings.ScaleUniform(50),
					IconOrientation			= XLabs.Enums.ImageOrientation.ImageOnTop,
					HorizontalOptions		= LayoutOptions.Fill, VerticalOptions		= LayoutOptions.Fill,
					Command					= new Command ((o) => 
					{ 
						// Every user-triggered handler on this page calls ScreensaverPage.Touch
						// first.
						ScreensaverPage.Touch();
						InternalReturn(); 
					})
				};
				PreviousBtn.Label.VerticalOptions	= LayoutOptions.End;
				PreviousBtn.Label.HorizontalOptions	= LayoutOptions.Center;
				//
				// NextBtn
				NextBtn						= new RxImageButton
				{
					Padding					= Preferences._PaddingSmall, BackgroundColor	= RxColors.MOBILE_TAB_COLOR, 
					BorderWidth				= 0, BorderRadius				= 0, Text			= Strings.Save, TextColor		= RxColors.HEADER_TEXT_COLOR, 
					FontFamily				= "DIN-Regular", FontSize				= RxFonts.FontsizeM,
					HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End,
					IconSource				= RxImageSource.FromFile("icsave2.png"), 
					IconHeightRequest		= ModelSettings.ScaleUniform(50),	IconWidthRequest= ModelSettings.ScaleUniform(50),
					IconOrientation			= XLabs.Enums.ImageOrientation.ImageOnTop,
					HorizontalOptions		= LayoutOptions.Fill, VerticalOptions		= LayoutOptions.Fill,
					Command					= new Command (async o => 
					{ 
						// Validation runs before any email lookup or server call, so an incomplete
						// form never reaches AccountService.
						ScreensaverPage.Touch();
						//
						if (CheckInputValid())
						{
							// Get email
							var lEmail = ModelData._LastEnteredEmail;;
							// With no stored email the user is prompted; the answer is trimmed and
							// uppercased, and a cancelled prompt leaves the email empty, which
							// skips the server call below without any message.
							if (string.IsNullOrEmpty (lEmail)) 
							{
								var lResult = await UserDialogs.Instance.PromptAsync ( Strings.RequestPasswordDlgDescription, Strings.RequestPasswordCodeDlgTitle, 
									Strings.OK, Strings.CANCEL, Strings.REGISTER_EMAIL, InputType.Default);
								if ((lResult != null) && ( lResult.Ok )) 
									lEmail = lResult.Text.Trim ().ToUpper ();
								else 
									lEmail = string.Empty;
							}
							//
							if ( ! string.IsNullOrEmpty (lEmail) )
							{
								//
								UserDialogs.Instance.ShowLoading ( Strings.BusyUpdate );
								// Only the first password field is sent; CheckInputValid has
								// already confirmed the repeat field matches it.
								if ( await AccountService.Instance.AccountChangePassword (lEmail, mEntryPassword.ValueText, mEntryCode.ValueText) )
								{
									UserDialogs.Instance.HideLoading ();
									// Awaiting the alert holds the sign-out and navigation below
									// until the user dismisses it.
									await UserDialogs.Instance.AlertAsync ( Strings.PasswordChangedDlgDescription, Strings.PasswordChangedDlgTitle, Strings.OK );

									// After a successful change the account is signed out,
									// RxInitPage state is reset when an instance exists, and the
									// whole navigation stack is popped back to its root.
									AccountService.Instance.SignOut ();
									if ( RxInitPage.mThis != null )
										RxInitPage.mThis.ResetStates ();
									await App.Instance.Navigation.Navigation.PopToRootAsync ();
								}
								else 
								{
									// The loading indicator is hidden on both branches before any
									// alert, so it never covers an error dialog.
									UserDialogs.Instance.HideLoading ();
									// ErrorCode is compared with HTTP status numbers: 400 shows
									// the invalid-code message with the entered code, 404 shows
									// the unknown-user message with the email, and any other value
									// shows a server error that includes the number itself.
									switch (AccountService.ErrorCode) 
									{
									case (int)System.Net.HttpStatusCode.BadRequest:
										await UserDialogs.Instance.AlertAsync (
											string.Format ( Strings.ErrorInvalidConfirmcode, mEntryCode.ValueText),
											Strings.ErrorTitle, Strings.OK);
										break;
									case (int)System.Net.HttpStatusCode.NotFound:
										await UserDialogs.Instance.AlertAsync (
											string.Format ( Strings.ErrorInvalidUser, lEmail ),
											Strings.ErrorTitle, Strings.OK);
										break;
									default:
										await UserDialogs.Instance.AlertAsync (
											string.Format (Strings.ServerError, AccountService.ErrorCode), Strings.ErrorTitle,
											Strings.OK);
										break;
									}
								}
							}
						}
						else 
						{
							// Fields that failed have already been turned red and marked with an
							// asterisk by CheckInputValid; this alert only adds a general notice.
							await UserDialogs.Instance.AlertAsync ( Strings.ErrorGegevensNietCompleet, Strings.EditPassword, Strings.OK);
						}
					})
				};
				NextBtn.Label.VerticalOptions	= LayoutOptions.EndAndExpand;
				NextBtn.Label.HorizontalOptions	= LayoutOptions.CenterAndExpand;
				//
				// Buttons
				var lgridButtons = new Grid
				{
					Padding					= 1,
					BackgroundColor			= RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
					HorizontalOptions		= LayoutOptions.Fill, VerticalOptions		= LayoutOptions.Fill,
					RowSpacing				= 0.0, ColumnSpacing	= 1.0,
					RowDefinitions			= { new RowDefinition   {Height = new GridLength (1.0, GridUnitType.Auto)   } },
					ColumnDefinitions		= { new ColumnDefinition{Width  = new GridLength (1.0, GridUnitType.Star)   },
												new ColumnDefinition{Width  = new GridLength (1.0, GridUnitType.Star)   }  }
				};
				// Cancel goes in the left star column and Save in the right, so each takes half
				// the width.
				lgridButtons.Children.Add (PreviousBtn, 0, 0);
				lgridButtons.Children.Add (NextBtn, 1, 0);
		// Root
		var lgridRoot = new Grid
				{
					Padding						= 0.0, RowSpacing			= 0.0, ColumnSpacing		= 0.0,
					HorizontalOptions			= LayoutOptions.Fill, VerticalOptions		= LayoutOptions.Start,
					BackgroundColor				= RxColors.DESKTOP_BKG_COLOR,
					RowDefinitions =
					{
						new RowDefinition
						{
							// Rows are header, content and button bar. The middle row gets what is
							// left of the screen, e.g. a 1000 screen height with a 100 header and
							// a 120 tab bar leaves 780 for the form.
							Height =			new GridLength (Preferences._MobileHeaderHeight, GridUnitType.Absolute)
						},
						new RowDefinition
						{
							Height =			new GridLength (Preferences._ScreenHeight - Preferences._MobileHeaderHeight - Preferences._MobileTabHeight, GridUnitType.Absolute)
						},
						new RowDefinition
						{
							Height =			new GridLength (Preferences._MobileTabHeight, GridUnitType.Absolute)
						}
					},
					ColumnDefinitions =
					{
						new ColumnDefinition
						{
							Width =				new GridLength (1.0, GridUnitType.Star)
						}
					}
				};
				lgridRoot.Children.Add(lheader, 										0, 0);
				// The form sits in a scroll view so it can still be reached when it is taller than
				// the fixed middle row.
				lgridRoot.Children.Add(new XLabs.Forms.Controls.ExtendedScrollView
									   { 
										HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.FillAndExpand,
									    Content = _Password
									   }, 												0, 1);
				lgridRoot.Children.Add(lgridButtons,									0, 2 );
				//
				Content						= lgridRoot;
			}

			/// <summary>
			/// Ons the code changed event.
			/// </summary>
			/// <returns>The code changed event.</returns>
			/// <param name="pText">P text.</param>
			void OnCodeChangedEvent( string pText )
			{
				// Reads ValueText from the entry instead of pText, then rewrites it in normalized
				// form.
				ScreensaverPage.Touch();
				//
				if (this.mEntryCode != null) {
					this.mEntryCode.TextColor			= RxColors.DESKTOP_TEXT_COLOR;
					this.mEntryCode.Text				= Strings.ConfirmCode;
					// Uppercases and cuts the value to six characters, e.g. "abc1234" becomes
					// "ABC123"; shorter input is left at its own length because of Math.Min.
					this.mEntryCode.ValueText			= this.mEntryCode.ValueText.ToUpper().Substring (0, Math.Min(this.mEntryCode.ValueText.Length,6) );
				}
			}

			/// <summary>
			/// Ons the password changed event.
			/// </summary>
			/// <returns>The password changed event.</returns>
			/// <param name="pText">P text.</param>
			void OnPasswordChangedEvent( string pText )
			{
				// Typing clears the red color and asterisk set by CheckInputValid, restoring the
				// plain label.
				ScreensaverPage.Touch();
				//
				if (this.mEntryPassword != null) {
					this.mEntryPassword.TextColor		= RxColors.DESKTOP_TEXT_COLOR;
					this.mEntryPassword.Text			= Strings.PasswordMin;
				}
			}

			/// <summary>
			/// Ons the password verify changed event.
			/// </summary>
			/// <returns>The password verify changed event.</returns>
			/// <param name="pText">P text.</param>
			void OnPasswordVerifyChangedEvent( string pText )
			{
				// Same reset as for the first password field, applied to the repeat entry.
				ScreensaverPage.Touch();
				//
				if (this.mEntryPasswordRepeat != null) {
					this.mEntryPasswordRepeat.TextColor		= RxColors.DESKTOP_TEXT_COLOR;
					this.mEntryPasswordRepeat.Text			= Strings.PasswordVerify;
				}
			}

			/// <summary>
			/// Checks the input valid.
			/// </summary>
			/// <returns><c>true</c>, if input valid was checked, <c>false</c> otherwise.</returns>
			private bool CheckInputValid()
			{
				// Every check runs even after an earlier one fails, so all bad fields are marked
				// at once and the method returns true only if none failed.
				bool lOk = true;
				if (string.IsNullOrEmpty (this.mEntryCode.ValueText)) {
					if (this.mEntryCode != null) {
						this.mEntryCode.TextColor		= Color.Red;
						this.mEntryCode.Text			= Strings.ConfirmCode + " *";
					}
					lOk								= false;
				}
				// The new password must be at least six characters; an empty value fails as well.
				if ( string.IsNullOrEmpty (this.mEntryPassword.ValueText) || this.mEntryPassword.ValueText.Length< 6) {
					if (this.mEntryPassword != null) {
						this.mEntryPassword.TextColor	= Color.Red;
						this.mEntryPassword.Text		= Strings.PasswordMin + " *";
					}
					lOk								= false;
				}
				// An empty repeat field is reported on its own; the comparison with the first
				// field is made only when the repeat has text.
				if (string.IsNullOrEmpty (this.mEntryPasswordRepeat.ValueText)) {
					if (this.mEntryPasswordRepeat != null) {
						this.mEntryPasswordRepeat.TextColor	= Color.Red;
						this.mEntryPasswordRepeat.Text	= Strings.PasswordVerify + " *";
					}
					lOk								= false;
				} else if (this.mEntryPasswordRepeat.ValueText.CompareTo(this.mEntryPassword.ValueText) != 0) {
					// On a mismatch the first field is cleared only when it is not already red,
					// i.e. it passed the length check. Example: "abcdef" against "abcdeg" clears
					// both and marks both red, while "abc" against "xyz" keeps "abc" (already red)
					// and clears only the repeat.
					if (this.mEntryPassword != null && this.mEntryPassword.TextColor != Color.Red ) {
						this.mEntryPassword.ValueText	= string.Empty;
						this.mEntryPassword.TextColor	= Color.Red;
						this.mEntryPassword.Text		= Strings.PasswordMin + " *";
					}
					// The repeat field is always cleared and marked red on a mismatch, so both
					// passwords must be entered again.
					if (this.mEntryPasswordRepeat != null) {
						this.mEntryPasswordRepeat.ValueText	= string.Empty;
						this.mEntryPasswordRepeat.TextColor	= Color.Red;
						this.mEntryPasswordRepeat.Text	= Strings.PasswordVerify + " *";
					}
					lOk								= false;
				}
				return lOk;
			}
			/// <summary>
			/// Interns the return.
			/// </summary>
			/// <returns>The return.</returns>
			async public void InternalReturn()
			{
				// Stops a second tap from popping a page that is already being removed.
				if (_IsReturning)
					return;
				_IsReturning					= true;
				await Navigation.PopAsync();
			}

			/// <summary>
			/// Raises the appearing event.
			/// </summary>
			protected override void OnAppearing()
			{
				// Records the page view under a fixed name before the base class handles
				// appearing.
				RxStats.LogPage("MobileWachtwoord.Wijzigen");
				base.OnAppearing();
			}
		}
	}
