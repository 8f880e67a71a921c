/*
 * Builds and runs a screen where the user types a new password twice plus a confirmation code,
 * then asks the account service to change the password. The constructor wires all controls and
 * handlers. The save button runs CheckInputValid, which marks bad fields in red and may clear the
 * password fields. It then finds an email, from ModelData or a prompt, calls AccountChangePassword
 * and either signs out and returns to the root page or shows an error chosen by the service's
 * error code. The three text-changed handlers restore the normal label and colour that
 * CheckInputValid changed.
 */
using System;

using Xamarin.Forms;

using Acr.UserDialogs;

using XLabs.Enums;
using XLabs.Forms.Controls;

namespace Dementia
{
	class WachtwoordPage : ContentPage
	{
		#region Private Data

		/// <summary>
		/// The three input rows; their ValueText holds what the user typed and their Text is the
		/// label that validation turns red with a trailing asterisk.
		/// </summary>
		private RxLabelEntry mEntryCode, mEntryPassword, mEntryPasswordRepeat;
		private RxImageButton PreviousBtn, NextBtn;
		/// <summary>
		/// Panel that holds the explanation labels and the three entries; it is placed in the
		/// scrollable middle row.
		/// </summary>
		private RxOptionContentView _Password;
		/// <summary>
		/// Set once the first pop starts and never cleared, so this page instance pops itself at
		/// most once.
		/// </summary>
		private bool _IsReturning;

		#endregion

		#region Constructor

		public WachtwoordPage ()
		{
			// The page title is also used as the header title below, so both show the same text.
			this.Title						= Strings.EditPassword;

			// The system navigation bar is hidden; DefaultHeader takes its place at the top of
			// form2.
			NavigationPage.SetHasNavigationBar(this, false);

			var header						= new DefaultHeader
			{
				Title						= this.Title,
				HelpCommand					= new Command( async () => 
				{
					// Blocking the screensaver keeps it from interrupting while the help page is
					// being pushed; Unblock runs as soon as PushAsync completes, not when the help
					// page closes.
					ScreensaverPage.Block();
					
					// Appending the seconds since midnight makes the help URL differ on each open,
					// for example "?cclear=45296.5" at 12:34:56.5.
					string query			= "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
					string kioskTitle		= Strings.UitlegWachtwoord;
					string kioskUrl			= Preferences.StandardHelpURL + "wachtwoordwijzigen.html";

					var webviewpage			= new RxKioskWebViewPage(kioskTitle, kioskUrl + query);
					
					// The help page hides its own help button so the help cannot be opened again
					// from inside itself.
					webviewpage._Header.HideShowHelp(false);
					await Navigation.PushAsync(webviewpage);

					ScreensaverPage.Unblock();
				}),
			};

			// Cancel button; it shares the bottom cell with NextBtn and stays on the left through
			// LayoutOptions.Start.
			PreviousBtn = new RxImageButton
			{
				TranslationY				= ModelSettings.ScaleY(-10),
				BackgroundColor				= RxColors.MENUBUTTON2_BKG_COLOR,
				Text						= Strings.CANCEL,
				TextColor					= RxColors.MENUBUTTON2_TEXT_COLOR,
				IconOrientation				= ImageOrientation.ImageToLeft,
				FontFamily					= "DIN-Medium",
				FontSize					= RxFonts.FontsizeBtnM,
				BorderColor					= RxColors.MENUBUTTON2_BORDER_COLOR,
				BorderWidth					= 2,
				BorderRadius				= ModelSettings.ScaleUniform(55)/2,
				WidthRequest				= ModelSettings.ScaleUniform(223),
				HeightRequest				= ModelSettings.ScaleUniform(55),
				IconWidthRequest			= ModelSettings.ScaleUniform(50),
				IconHeightRequest			= ModelSettings.ScaleUniform(50),								
				// iOS needs IconSource w/o extension, Android needs it
				IconSource					= RxImageSource.FromFile("icCancel.png"),
				
				HorizontalOptions			= LayoutOptions.Start,
				VerticalOptions				= LayoutOptions.Center,
				
				Command						= new Command(async (o) =>
				{
					ScreensaverPage.Touch();

					// Navigation goes through InternalReturn so that repeated taps pop the page
					// only once.
					InternalReturn();
				}),
			};

			// Save button; EndAndExpand pushes it to the right of the same cell that holds
			// PreviousBtn.
			NextBtn = new RxImageButton
			{
				TranslationY				= ModelSettings.ScaleY(-10),
				BackgroundColor				= RxColors.MENUBUTTON2_BKG_COLOR,
				Text						= Strings.Edit,
				TextColor					= RxColors.MENUBUTTON2_TEXT_COLOR,
				IconOrientation				= ImageOrientation.ImageToRight,
				FontFamily					= "DIN-Medium",
				FontSize					= RxFonts.FontsizeBtnM,
				BorderColor					= RxColors.MENUBUTTON2_BORDER_COLOR,
				BorderWidth					= 2,
				BorderRadius				= ModelSettings.ScaleUniform(55)/2,
				WidthRequest				= ModelSettings.ScaleUniform(223),
				HeightRequest				= ModelSettings.ScaleUniform(55),
				IconWidthRequest			= ModelSettings.ScaleUniform(50),
				IconHeightRequest			= ModelSettings.ScaleUniform(50),
				// iOS needs IconSource w/o extension, Android needs it
				IconSource					= RxImageSource.FromFile("icSave.png"),

				HorizontalOptions			= LayoutOptions.EndAndExpand,
				VerticalOptions				= LayoutOptions.Center,
				
				Command						= new Command( async (o) =>
				{
					ScreensaverPage.Touch();

					if (CheckInputValid())
					{
						// The last email entered elsewhere in the app is reused, so the prompt
						// only appears when none is known.
						string email						= ModelData._LastEnteredEmail;

						if (string.IsNullOrEmpty(email))
						{
							var result						= await UserDialogs.Instance.PromptAsync(
														message					: Strings.RequestPasswordDlgDescription, 
														title					: Strings.RequestPasswordCodeDlgTitle, 
														okText					: Strings.OK, 
														cancelText				: Strings.CANCEL, 
														placeholder				: Strings.REGISTER_EMAIL);

							if ((result != null) && (result.Ok == true))
							{
								email											= result.Text.Trim().ToUpper();
							}
							else
							{
								// An empty email after a cancelled prompt skips the whole change
								// with no message.
								email											= string.Empty;
							}
						}
						
						if (!string.IsNullOrEmpty(email))
						{
							// blokkeer input
							UserDialogs.Instance.ShowLoading(Strings.BusyUpdate);
								
							// The loading overlay stays up during this await and is hidden on both
							// branches before any alert is shown.
							bool ok = await AccountService.Instance.AccountChangePassword(email, mEntryPassword.ValueText, mEntryCode.ValueText);

							if(ok)
							{
								UserDialogs.Instance.HideLoading();
								
								await UserDialogs.Instance.AlertAsync(
									message: Strings.PasswordChangedDlgDescription,
									title: Strings.PasswordChangedDlgTitle,
									okText: Strings.OK);

								// After a successful change the user is signed out, the init page
								// states are reset if that page exists, and the stack returns to
								// its root.
								AccountService.Instance.SignOut(); 

								if (RxInitPage.mThis != null)
								{
									RxInitPage.mThis.ResetStates();
								}

								await App.Instance.Navigation.Navigation.PopToRootAsync();
							}
							else
							{
								UserDialogs.Instance.HideLoading();
								
								// The service's error code after a failed call picks the message:
								// 400 names the entered code, 404 names the email, and any other
								// value is shown in a generic server error.
								var errorcode											= AccountService.ErrorCode;
								
								switch (errorcode)
								{
									case 400:
										await UserDialogs.Instance.AlertAsync(
													message						: string.Format(Strings.ErrorInvalidConfirmcode, mEntryCode.ValueText),
													title						: Strings.ErrorTitle,
													okText						: Strings.OK);

										break;

									case 404:
										await UserDialogs.Instance.AlertAsync(
													message						: string.Format(Strings.ErrorInvalidUser, email),
													title						: Strings.ErrorTitle,
													okText						: Strings.OK);
										break;

									default:
										await UserDialogs.Instance.AlertAsync(
													message						: String.Format(Strings.ServerError, AccountService.ErrorCode),
													okText						: Strings.OK);
										break;
								}

							}
						}
					}
					else
					{
						// Reached when CheckInputValid returned false; the fields it marked stay
						// red until the user edits them.
						await UserDialogs.Instance.AlertAsync(
							message:Strings.ErrorGegevensNietCompleet,
							title: Strings.EditPassword,
							okText: Strings.OK);
					}
				}),
			};

			// Confirmation code entry; its change handler upper-cases the value and limits it to
			// six characters.
			mEntryCode							= new RxLabelEntry
			{
				Text							= Strings.ConfirmCode,
				ValueText						= String.Empty,
				Placeholder						= Strings.Bevestigingscode,
				TextColor						= RxColors.DESKTOP_TEXT_COLOR,
				FontFamily						= "DIN-Medium",
				FontSize						= RxFonts.FontsizeM,
				Orientation						= XLabs.Enums.ImageOrientation.ImageOnBottom,
				WidthRequest					= ModelSettings.ScaleX(380),
				HorizontalOptions				= LayoutOptions.Fill,
				VerticalOptions					= LayoutOptions.Start,

				OnTextChanged					= new RxTextChangedHandler(OnCodeChangedEvent),


			};

			// The label text shown here is what validation restores or marks with an asterisk.
			mEntryPassword						= new RxLabelEntry
			{
				IsPassword						= true,
				Text							= Strings.PasswordMin,
				ValueText						= String.Empty,
				Placeholder						= Strings.EntryPassword,
				TextColor						= RxColors.DESKTOP_TEXT_COLOR,
				FontFamily						= "DIN-Medium",
				FontSize						= RxFonts.FontsizeM,
				Orientation						= XLabs.Enums.ImageOrientation.ImageOnBottom,
				WidthRequest					= ModelSettings.ScaleX(380),
				HorizontalOptions				= LayoutOptions.Fill,
				VerticalOptions					= LayoutOptions.Start,

				OnTextChanged					= new RxTextChangedHandler(OnPasswordChangedEvent),
			};

			mEntryPasswordRepeat				= new RxLabelEntry
			{
				IsPassword						= true,
				Text							= Strings.PasswordVerify,
				ValueText						= String.Empty,
				Placeholder						= Strings.EntryPasswordVerify,
				TextColor						= RxColors.DESKTOP_TEXT_COLOR,
				FontFamily						= "DIN-Medium",
				FontSize						= RxFonts.FontsizeM,
				Orientation						= XLabs.Enums.ImageOrientation.ImageOnBottom,
				WidthRequest					= ModelSettings.ScaleX(380),
				HorizontalOptions				= LayoutOptions.Fill,
				VerticalOptions					= LayoutOptions.Start,

				OnTextChanged					= new RxTextChangedHandler(OnPasswordVerifyChangedEvent),
			};

			_Password	= new RxOptionContentView()
			{
				BackgroundColor					= RxColors.TABLE_COLOM1_COLOR,
				TitleText						= Strings.EditPassword,
				TitleColor						= RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor					= RxColors.DESKTOP_TEXT_COLOR,

				VerticalOptions					= LayoutOptions.Fill,
			
				ContentView						= new StackLayout
				{
					Padding						= new Thickness(ModelSettings.ScaleUniform(10)),
					VerticalOptions				= LayoutOptions.Fill,
					
					Children					=
					{
						new StackLayout
						{
							Orientation			= StackOrientation.Vertical,
							VerticalOptions		= LayoutOptions.Fill,

							Children			=
							{
								new Label
								{
									Text		= Strings.PasswordEditDesc + "\n",

									TextColor	= RxColors.DESKTOP_TEXT_COLOR,
									FontFamily	= "DIN-Regular",
									FontSize	= RxFonts.FontsizeM,
									LineBreakMode = LineBreakMode.WordWrap,
									VerticalTextAlignment = TextAlignment.Center,
		
									HorizontalOptions	= LayoutOptions.Start,
									VerticalOptions	= LayoutOptions.Start,
								},
								
								mEntryPassword,
								
								mEntryPasswordRepeat,

								new Label
								{
									Text		= "\n\n" + Strings.AskConfirmCodeDlgDescription + "\n",

									TextColor	= RxColors.DESKTOP_TEXT_COLOR,
									FontFamily	= "DIN-Regular",
									FontSize	= RxFonts.FontsizeM,
									LineBreakMode = LineBreakMode.WordWrap,
									VerticalTextAlignment = TextAlignment.Center,
		
									HorizontalOptions	= LayoutOptions.Start,
									VerticalOptions	= LayoutOptions.Start,
								},
								
								mEntryCode,
							}
						},					

						new ContentView
						{
							HeightRequest		= ModelSettings.ScaleUniform(1),
						},
					}
				},
			};

			// Chains the entries in fill-in order: password, then repeat, then code.
			mEntryPassword.Next					= mEntryPasswordRepeat;
			mEntryPasswordRepeat.Next			= mEntryCode;

			// The code entry is last in the chain, so completing it only drops focus.
			mEntryCode.Entry.Completed			+= (sender, e) =>
			{
				mEntryCode.Entry.Unfocus();
			};

			// Star heights 20, 542 and 80 split the page into a top gap, the scrollable panel and
			// the button row; the side columns centre the middle one.
			var form						= new Grid
			{
				RowSpacing					= 0,
				ColumnSpacing				= 0,
				
				BackgroundColor				= RxColors.DESKTOP_BKG_COLOR,
				HorizontalOptions			= LayoutOptions.Fill,				
				VerticalOptions				= LayoutOptions.Start,
				
				RowDefinitions				=
				{
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) }, 
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(542), GridUnitType.Star) }, 
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(80), GridUnitType.Star) }, 
				},
				
				ColumnDefinitions			=
				{
					new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(Preferences._DesktopPageWidth, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Star) },
				},
			};

			// Both buttons go in column 1, row 2; their horizontal options keep them apart.
			form.Children.Add(PreviousBtn				, 1, 2);
			form.Children.Add(NextBtn					, 1, 2);

			// in de betreffende cel komt een StackLayout met één kind
			var StackLayoutRow2					= new StackLayout
			{
				WidthRequest					= ModelSettings.ScaleX(700),
				HorizontalOptions				= LayoutOptions.CenterAndExpand,
				VerticalOptions					= LayoutOptions.StartAndExpand,
				BackgroundColor					= RxColors.DESKTOP_WINDOW2_COLOR,
				Children	=
				{
					_Password
				}
			};
			
			// in de betreffende cel komt een ScrollView met `StackLayoutRow2` als enige kind
			var row2							= new ExtendedScrollView
			{
				Content							= StackLayoutRow2
			};
			
			form.Children.Add(row2						, 1, 1);

			// Outer grid: the header takes the first row and the form the second, in a 126 to 642
			// ratio.
			var form2						= new Grid
			{
				
				BackgroundColor				= RxColors.DESKTOP_BKG_COLOR,
				HorizontalOptions			= LayoutOptions.Fill,				
				VerticalOptions				= LayoutOptions.Start,
				
				RowDefinitions				=
				{
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(126), GridUnitType.Star) }, 
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(642), GridUnitType.Star) }, 
				},
				
				ColumnDefinitions			=
				{
					new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(1024), GridUnitType.Star) },
				},
			};

			form2.Children.Add(header					, 0, 0);
			form2.Children.Add(form						, 0, 1);

			this.Content						= form2;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Clears any red marking on the code field and normalises its value to upper case, at most
		/// six characters.
		/// </summary>
		private void OnCodeChangedEvent(string pText)
		{
			ScreensaverPage.Touch();

			if (mEntryCode != null)
			{
				mEntryCode.TextColor		= RxColors.DESKTOP_TEXT_COLOR;
				mEntryCode.Text				= Strings.ConfirmCode;

				string tmp					= mEntryCode.ValueText;

				tmp							= tmp.ToUpper();

				// For example "abc1234" is stored as "ABC123", and "ab" as "AB".
				mEntryCode.ValueText		= tmp.Substring(0, Math.Min(mEntryCode.ValueText.Length, 6));
			}
		}

		/// <summary>
		/// Undoes the red marking CheckInputValid set on the password field as soon as it is
		/// edited.
		/// </summary>
		private void OnPasswordChangedEvent(string pText)
		{
			ScreensaverPage.Touch();

			if (mEntryPassword != null)
			{
				mEntryPassword.TextColor = RxColors.DESKTOP_TEXT_COLOR;
				mEntryPassword.Text = Strings.PasswordMin;
			}
		}

		/// <summary>
		/// Undoes the red marking on the repeat field once it is edited.
		/// </summary>
		private void OnPasswordVerifyChangedEvent(string pText)
		{
			ScreensaverPage.Touch();

			if (mEntryPasswordRepeat != null)
			{
				mEntryPasswordRepeat.TextColor = RxColors.DESKTOP_TEXT_COLOR;
				mEntryPasswordRepeat.Text = Strings.PasswordVerify;
			}
		}

		/// <summary>
		/// Checks all three fields without stopping at the first failure, so every bad field is
		/// marked at once; returns true only if all checks pass.
		/// </summary>
		private bool CheckInputValid()
		{
			bool IsValid					= true;
			
			if (String.IsNullOrEmpty(mEntryCode.ValueText))
			{
				// markeer veld
				if (mEntryCode != null)
				{
					mEntryCode.TextColor	= Color.Red;
					mEntryCode.Text			= Strings.ConfirmCode + " *";
				}
				
				IsValid						= false;
			}

			// A password shorter than six characters fails, for example "abc12".
			if (String.IsNullOrEmpty(mEntryPassword.ValueText) || (mEntryPassword.ValueText.Length < 6))
			{
				// markeer veld
				if (mEntryPassword != null)
				{
					mEntryPassword.TextColor       = Color.Red;
					mEntryPassword.Text             = Strings.PasswordMin + " *";
				}

				IsValid						= false;
			}

			if (String.IsNullOrEmpty(mEntryPasswordRepeat.ValueText))
			{
				// markeer veld
				if (mEntryPasswordRepeat != null)
				{
					mEntryPasswordRepeat.TextColor = Color.Red;
					mEntryPasswordRepeat.Text = Strings.PasswordVerify + " *";
				}

				IsValid					= false;
			}
			else
			{
				// CompareTo is used only for equality here; any difference, including letter case,
				// counts as a mismatch.
				if (mEntryPasswordRepeat.ValueText.CompareTo(mEntryPassword.ValueText) != 0)
				{
					// markeer veld
					if (mEntryPassword != null)
					{
						// The password field is cleared only if the length check above did not
						// already mark it red; a mismatch with a valid-length password still
						// empties it.
						if (mEntryPassword.TextColor != Color.Red)
						{
							mEntryPassword.ValueText	= string.Empty;
							mEntryPassword.TextColor	= Color.Red;
							mEntryPassword.Text			= Strings.PasswordMin + " *";
						}
					}

					if (mEntryPasswordRepeat != null)
					{
							// On a mismatch the repeat field is always emptied, so the user must
							// type it again.
							mEntryPasswordRepeat.ValueText		= string.Empty;
							mEntryPasswordRepeat.TextColor		= Color.Red;
							mEntryPasswordRepeat.Text			= Strings.PasswordVerify + " *";
					}

					IsValid					= false;
				}
			}

			return IsValid;
		}

		/// <summary>
		/// Pops this page off the navigation stack; the flag makes later calls do nothing.
		/// </summary>
		public async void InternalReturn()
		{
			// make sure we cannot enter twice
			if (_IsReturning == false)
			{
				_IsReturning = true;
				
				await Navigation.PopAsync();
			}
		}

		#endregion

		#region Overrides

		protected override void OnAppearing()
		{
			// Logs a page view under a fixed name each time the page appears.
			RxStats.LogPage("Wachtwoord wijzigen");
			base.OnAppearing();
		}

		#endregion
	}
}
