/*
 * Runs a page for creating or editing a photo moment: a group of Moment records that share one
 * title, shown as list rows with a header row at the top and an add-photo row at the bottom. The
 * constructor builds the layout and takes the given list as the existing group; a null list means
 * a new moment. Photos picked through MomentImageClicked are uploaded at once and kept in a new
 * list, and photos removed through _DoDelete move to a delete list. FillAgenda rebuilds the rows
 * from these lists after each change. Save, Cancel and Delete then decide which server deletions,
 * title and time updates and refresh notices happen before the page is popped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace Dementia
{
	/// <summary>
	/// The three moment lists hold the page's editing state: the saved group, photos uploaded in
	/// this session, and photos removed in this session. Save, Cancel and Delete act on them, and
	/// FillAgenda turns them into rows.
	/// </summary>
	class MobileMomentEditPage : MobilePage
	{
		/// <summary>
		/// FillAgenda replaces this list on every rebuild rather than changing it in place, so the
		/// list view only picks up changes when ItemsSource is assigned again.
		/// </summary>
		public List<MomentEditViewModel> _Agenda { get; set; }

		RxLabelEntry mEntryName;
		RxLabelDatePicker mEntryDate;
		RxOptionContentView _Informatie;
		RxOptionContentView _Momenten;
		/// <summary>
		/// Picks the log action names and dialog titles in the save and cancel commands; the
		/// constructor sets it false when an existing list is passed in.
		/// </summary>
		bool _IsNew = true;
		/// <summary>
		/// Set while the cancel flow runs, so a second Cancel tap cannot open another confirm
		/// dialog or pop the page twice.
		/// </summary>
		bool _IsReturning = false;
		List<Moment> _MomentGroupList;
		/// <summary>
		/// Photos uploaded in this session; they join _MomentGroupList only on Save and are deleted
		/// on the server if the edit is cancelled.
		/// </summary>
		List<Moment> _MomentNewList = new List<Moment>();
		/// <summary>
		/// Photos removed in this session; they are deleted on the server only by Save or Delete,
		/// so a cancelled edit leaves them in place.
		/// </summary>
		List<Moment> _MomentDeleteList = new List<Moment>();
		string _CurrentTitle;
		RxImageButton lCancel;
		RxImageButton lDelete;
		RxImageButton lSave;
		Grid HeaderGrid;

		ListView _AgendaView;
		MomentEditViewModel _Header;
		/// <summary>
		/// Keeps OnSelection from starting a second photo pick while its synchronous part is still
		/// running.
		/// </summary>
		bool _IsAdding;

		public System.DateTime MomentDate
		{
			// Takes the first source that exists, in this order: header row, date picker, first
			// moment of the group, and finally DateTime.MinValue.
			get
			{
				if (_Header != null)
					return _Header._HeaderDate;
				else if (mEntryDate != null)
					return mEntryDate.Value;
				else if (_MomentGroupList != null && _MomentGroupList.Count > 0)
					return ModelData.ClearTimeDate(_MomentGroupList[0].TimeSent);
				else
					return DateTime.MinValue;
			}
			// Passes the value through ModelData.ClearTimeDate, then numbers the group in list
			// order one minute apart. If that call gives D, three moments get D, D+1min and
			// D+2min.
			set
			{
				var date = ModelData.ClearTimeDate(value);
				if (_Header != null)
					_Header._HeaderDate = date;
				foreach (var Moment in _MomentGroupList)
				{
					Moment.TimeSent = date;
					date = date.AddMinutes(1);
				}
			}
		}

		/// <summary>
		/// pCurTitle is the starting title; a null pList starts a new moment, and a non-null pList
		/// is edited as the group.
		/// </summary>
		public MobileMomentEditPage(string pCurTitle, List<Moment> pList)
		{
			_CurrentTitle = pCurTitle;
			Title = Strings.Moment;
			NavigationPage.SetHasNavigationBar(this, false);

			if (_Agenda == null)
				_Agenda = new List<MomentEditViewModel>();

			// Any exception raised while the page is being built is shown in an alert rather than
			// passed on to the navigating caller.
			try
			{
				NavigationPage.SetHasNavigationBar(this, false);
				ScreensaverPage.Touch();

				if (_AgendaView == null)
				{
					_AgendaView = new ListView(ListViewCachingStrategy.RecycleElement)
					{
						ItemTemplate = new DataTemplate(typeof(MomentEditCell)),
						ItemsSource = _Agenda,
						HasUnevenRows = true,
						SeparatorVisibility = SeparatorVisibility.None,
						BackgroundColor = Color.Transparent,
						HorizontalOptions = LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.Start,
					};
					_AgendaView.ItemSelected += OnSelection;
				}

				// Save requires internet and at least one photo added in this session; without an
				// added photo it only shows an alert. The order matters: new photos join the
				// group, removed photos are deleted on the server, and UpdateCurrentTitle then
				// rewrites the titles and times and reloads the group. The refresh notice goes out
				// before the page is popped.
				var lSaveCommand = new Command(async (o) =>
				{
					if (!App.Instance.CheckInternet())
						return;

					if (_MomentNewList.Count <= 0)
					{
						DialogService.Alert(Strings.MomentCreate, Strings.SelectPhotosToAdd);
					}
					else
					{
						RxStats.LogAction(_IsNew ? "Moment.Create" : "Moment.Edit", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						// The photos added here join the moment, which takes the typed title.
						_MomentGroupList.AddRange(_MomentNewList);
						// The photos removed in this session are deleted on the server before the
						// moment is reloaded by its title.
						foreach (var m in _MomentDeleteList)
							await MomentService.Instance.Delete(m);
						// The typed title comes from the header row when one exists, otherwise
						// from the name entry.
						UpdateCurrentTitle(_Header != null ? _Header._HeaderText : mEntryName.ValueText);
						SendMomentUpdateMsg();
						InternalReturn();
					}
				});

				var lCancelCommand = new Command((o) =>
				{
					if (!App.Instance.CheckInternet())
						return;

					if (_IsReturning)
						return;
					_IsReturning = true;

					// Counts rows whose photo description differs from the description stored when
					// the row was made; these count as unsaved edits.
					int HeaderCount = 0;
					foreach (var M in _Agenda)
						if (M._Item != null && M._Item.Description != M._OldDescription)
							HeaderCount++;

					// Only when something changed does Cancel ask for confirmation. A confirmed
					// cancel deletes the photos uploaded in this session on the server. Removed
					// photos need no server step, because they are deleted only by Save or Delete.
					// _IsReturning is cleared whatever the answer.
					if (_MomentNewList.Count > 0 || _MomentDeleteList.Count > 0 || HeaderCount >0)
					{
						DialogService.Confirm(_IsNew ? Strings.MomentCreate : Strings.MomentEdit, Strings.EditMomentsCancelled, async pConfirm =>
						{
							if (pConfirm)
							{
								RxStats.LogAction(_IsNew ? "Moment.Create.Cancel" : "Moment.Edit.Cancel", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
								// The photos uploaded in this session are discarded on the server too.
								foreach (var m in _MomentNewList)
									await MomentService.Instance.Delete(m);
								InternalReturn();
							}
							_IsReturning = false;
						});
					}
					else
					{
						// With nothing changed, the dirty flag of the moments list page is cleared
						// before the page is popped.
						MobileMomentsPage._IsDirty = false;
						InternalReturn();
						_IsReturning = false;
					}

				});

				// Delete wraps the internet check and the confirm dialog in a screensaver block;
				// after confirmation it deletes every photo the page knows of on the server.
				var lDeleteCommand = new Command((o) =>
				{
					ScreensaverPage.Block();
					if (App.Instance.CheckInternet())
					{
						DialogService.Confirm(Strings.Confirm, Strings.MomentConfirmDelete, async pConfirm =>
						{
							if (pConfirm)
							{
								RxStats.LogAction("Moment.Delete", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
								// Each moment of the group, with the photos added or removed in this
								// session, is deleted on the server in turn before the local lists are
								// cleared and the page is popped.
								foreach (var m in _MomentGroupList.Concat(_MomentNewList).Concat(_MomentDeleteList))
									await MomentService.Instance.Delete(m);
								// Empty lists here mean no deleted moment stays in the page's
								// state once the refresh notice has gone out.
								_MomentGroupList = new List<Moment>();
								_MomentDeleteList = new List<Moment>();
								MobileMomentsPage._IsDirty = true;
								SendMomentUpdateMsg();
								InternalReturn();
							}
						});
					}
					ScreensaverPage.Unblock();
				});

				{
					// Header row view model; it is also stored in the static
					// MomentEditCell._Header. Because it is set here, the layout below takes the
					// header branches. Its text and date are set from the constructor arguments
					// further down.
					_Header = new MomentEditViewModel("title", DateTime.Now);
					MomentEditCell._Header = _Header;
				}

				HeaderGrid = new MobileMantelZorgerHeader(MobileMantelZorgerHeader.TMode.MOMENTEDIT)
				{
					Title = Strings.MomentsOf,
					Subtitle = AccountService.Instance.Patient.FullName,
					RefreshEnabled = false
				};

				// Name entry; each edit goes to OnNameChangedEvent, which marks the moments list
				// page as dirty.
				mEntryName = new RxLabelEntry()
				{
					Text = Strings.MomentSetUniqueTitle,
					ValueText = _CurrentTitle,
					Placeholder = string.Empty,
					TextColor = RxColors.DESKTOP_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeM,
					FontFamilyEntry = "DIN-Regular",
					FontSizeEntry = RxFonts.FontsizeMPlus,
					ValueHeightRequest = RxFonts.LabelSizeMPlus,
					Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					OnTextChanged = OnNameChangedEvent,
				};

				// The picker is disabled, so its value changes only through code, such as the time
				// of the first moment when an existing list is loaded.
				mEntryDate = new RxLabelDatePicker()
				{
					IsEnabled = false,
					Text = Strings.MomentDate,
					Value = DateTime.Now,
					TextColor = RxColors.DESKTOP_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeM,
					PickerFontFamily = "DIN-Regular",
					PickerFontSize = RxFonts.FontsizeMPlus,
					Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
					ValueHeightRequest = RxFonts.LabelSizeMPlus,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					OnDateChanged = OnDateChangedEvent,
				};

				_Informatie = new RxOptionContentView
				{
					BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
					TitleText = Strings.Moment,
					TitleColor = RxColors.TABLE_COLOM2_COLOR,
					TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
					HorizontalTitleAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					ContentView = new StackLayout
					{
						Padding = new Thickness(0),
						VerticalOptions = LayoutOptions.Start,
						Children =
						{
							mEntryName,
							mEntryDate,
							new ContentView{ HeightRequest =Preferences._Padding },
						}
					}
				};

				_Momenten = new RxOptionContentView
				{
					BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
					TitleText = Strings.Fotos,
					TitleColor = RxColors.TABLE_COLOM2_COLOR,
					TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
					HorizontalTitleAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					ContentView = _AgendaView,
				};
				// With a header the photo panel is centred and narrowed by one padding on each
				// side. For example, a screen width of 400 and padding of 10 give a width of 380.
				if (_Header != null && _Momenten != null)
				{
					_Momenten.HorizontalOptions = LayoutOptions.Center;
					_Momenten.WidthRequest = Preferences._ScreenWidth - Preferences._Padding * 2;
				}

				lDelete = new RxImageButton
				{
					Padding = Preferences._PaddingSmall,
					BackgroundColor = RxColors.MOBILE_TAB_SELECT_COLOR,
					BorderWidth = 0,
					BorderRadius = 0,
					Text = Strings.DELETE,
					TextColor = RxColors.HEADER_TEXT_COLOR,
					FontFamily = "DIN-Regular",
					FontSize = RxFonts.FontsizeM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.End,
					IconSource = RxImageSource.FromFile("icremove2.png"),
					IconHeightRequest = ModelSettings.ScaleUniform(50),
					IconWidthRequest = ModelSettings.ScaleUniform(50),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					Command = lDeleteCommand
				};
				lDelete.Label.VerticalOptions = LayoutOptions.End;
				lDelete.Label.HorizontalOptions = LayoutOptions.Center;
				// Hidden until FillAgenda finds more than one row.
				lDelete.IsVisible = false;

				lSave = new RxImageButton
				{
					Padding = Preferences._PaddingSmall,
					BackgroundColor = RxColors.MOBILE_TAB_COLOR,
					BorderWidth = 0,
					BorderRadius = 0,
					Text = Strings.Save,
					TextColor = RxColors.HEADER_TEXT_COLOR,
					FontFamily = "DIN-Regular",
					FontSize = RxFonts.FontsizeM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.End,
					IconSource = RxImageSource.FromFile("icsave2.png"),
					IconHeightRequest = ModelSettings.ScaleUniform(50),
					IconWidthRequest = ModelSettings.ScaleUniform(50),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					Command = lSaveCommand
				};
				lSave.Label.VerticalOptions = LayoutOptions.EndAndExpand;
				lSave.Label.HorizontalOptions = LayoutOptions.CenterAndExpand;

				lCancel = new RxImageButton
				{
					Padding = Preferences._PaddingSmall,
					BackgroundColor = RxColors.MOBILE_TAB_COLOR,
					BorderWidth = 0,
					BorderRadius = 0,
					Text = Strings.CANCEL,
					TextColor = RxColors.HEADER_TEXT_COLOR,
					FontFamily = "DIN-Regular",
					FontSize = RxFonts.FontsizeM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.End,
					IconSource = RxImageSource.FromFile("iccancel2.png"),
					IconHeightRequest = ModelSettings.ScaleUniform(50),
					IconWidthRequest = ModelSettings.ScaleUniform(50),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					Command = lCancelCommand
				};
				lCancel.Label.VerticalOptions = LayoutOptions.EndAndExpand;
				lCancel.Label.HorizontalOptions = LayoutOptions.CenterAndExpand;

				// Three equal star columns hold Cancel, Delete and Save from left to right.
				var btnStack = new Grid
				{
					Padding = 1,
					BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.End,
					RowSpacing = 0,
					ColumnSpacing = 1,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					},
				};
				btnStack.Children.Add(lCancel, 0, 0);
				btnStack.Children.Add(lDelete, 1, 0);
				btnStack.Children.Add(lSave, 2, 0);

				// The rows are fixed pixel heights: the header, the remaining screen, and the tab
				// bar. For example, a screen height of 1000, header 100 and tab 120 give a middle
				// row of 780.
				var Main = new Grid
				{
					Padding = 0,
					RowSpacing = 0,
					ColumnSpacing = 0,
					BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.StartAndExpand,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength(Preferences._ScreenHeight- Preferences._MobileHeaderHeight-Preferences._MobileTabHeight, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute) },
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					}
				};
				Main.Children.Add(HeaderGrid, 0, 0);
				// With a header row only the photo list fills the middle; otherwise a scroll view
				// stacks the name and date panel above the list.
				if (_Header != null)
					Main.Children.Add(_Momenten, 0, 1);
				else
					Main.Children.Add(new XLabs.Forms.Controls.ExtendedScrollView
					{
						HeightRequest = Preferences._ScreenHeight - Preferences._MobileHeaderHeight - Preferences._MobileTabHeight,
						Content = new StackLayout()
						{
							Padding = 0,
							Spacing = 0,
							BackgroundColor = Color.Red,
							Children =
							{
								_Informatie,
								_Momenten
							},
							HorizontalOptions = LayoutOptions.Fill,
							VerticalOptions = LayoutOptions.Start,
						},
					}, 0, 1);
				Main.Children.Add(btnStack, 0, 2);

				Content = Main;

				// A null list starts an empty group. A non-null list is kept as the same object,
				// so sorting and title edits act on the caller's list until UpdateCurrentTitle
				// replaces it.
				if (pList == null)
				{
					_MomentGroupList = new List<Moment>();
					_IsNew = true;
					if (_Header != null)
					{
						_Header.SetHeaderText(_CurrentTitle);
						_Header.SetHeaderDate(DateTime.Now);
					}
				}
				else
				{
					_MomentGroupList = pList;
					_IsNew = false;
					// An empty list still counts as an edit, but the title and date set-up is
					// skipped.
					if (pList.Count > 0)
					{
						if (_Header != null)
						{
							_Header.SetHeaderText(_CurrentTitle);
							_Header.SetHeaderDate(pList[0].TimeSent);
						}
						mEntryName.ValueText = _CurrentTitle;
						mEntryDate.Value = pList[0].TimeSent;
					}
				}
			}
			catch (Exception ex)
			{
				var msg = ex.ToString();
				DisplayAlert(Title, msg, Strings.EULA_OKBTN, Strings.CANCEL);
			}

			Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " Construct mijn Dag End");
		}

		/// <summary>
		/// Rows are rebuilt each time the page appears, so they reflect the lists as they stand at
		/// that moment.
		/// </summary>
		protected override void OnAppearing()
		{
			RxStats.LogPage("MobileMomenten.Bewerken");
			WMService.Instance.DisablePopupTaskWindow();
			base.OnAppearing();
			FillAgenda();
		}

		/// <summary>
		/// Turns the popup task window back on, which OnAppearing turned off.
		/// </summary>
		protected override void OnDisappearing()
		{
			Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " OnDisappearing: ");
			base.OnDisappearing();
			WMService.Instance.EnablePopupTaskWindow();
		}

		/// <summary>
		/// Clearing the name marks the page dirty only if any list holds a moment; the |= never
		/// clears an earlier dirty mark. Any non-empty text marks it dirty.
		/// </summary>
		private void OnNameChangedEvent(string pText)
		{
			ScreensaverPage.Touch();
			if (string.IsNullOrEmpty(pText))
				MobileMomentsPage._IsDirty |= _MomentGroupList.Count > 0 || _MomentNewList.Count > 0 || _MomentDeleteList.Count > 0;
			else
				MobileMomentsPage._IsDirty = true;
		}

		private void OnDateChangedEvent(DateTime pDate)
		{
			ScreensaverPage.Touch();
			MobileMomentsPage._IsDirty = true;
		}

		/// <summary>
		/// async void, so callers carry on at once while the pop runs.
		/// </summary>
		public async void InternalReturn()
		{
			await Navigation.PopAsync();
		}

		/// <summary>
		/// Does nothing for an empty title. Otherwise each moment gets the title and a time
		/// counting down from the header or picker date, one minute apart. If the cleared date is
		/// D, the first three get D, D-1min and D-2min. Each change is sent through MomentChanged,
		/// and then the local store is updated. The group is reloaded by the new title, which
		/// becomes _CurrentTitle.
		/// </summary>
		public void UpdateCurrentTitle(string pTitle)
		{
			var date = ModelData.ClearTimeDate(_Header != null ? _Header._HeaderDate : mEntryDate.Value);
			if (!string.IsNullOrEmpty(pTitle))
			{
				foreach (var moment in _MomentGroupList)
				{
					if (moment != null)
					{
						moment.Title = pTitle;
						moment.TimeSent = date;
						date = date.AddMinutes(-1);
						MomentChanged(moment);
					}
					// Set on every pass, including for null entries, so any non-empty group marks
					// the list page dirty.
					MobileMomentsPage._IsDirty = true;
				}
				MomentService.Instance.UpdateMomentsDb();
				_MomentGroupList = MomentService.Instance.GetThisMoment(pTitle);
				_CurrentTitle = pTitle;
			}
		}

		/// <summary>
		/// Only a row without an item starts a photo pick, and only if a title is present. The
		/// selection is reset so the same row can be tapped again; the null selection this raises
		/// is caught by the early return.
		/// </summary>
		void OnSelection(object sender, SelectedItemChangedEventArgs e)
		{
			var MomentEditViewModel = e.SelectedItem as MomentEditViewModel;
			if (MomentEditViewModel == null)
				return;
			ScreensaverPage.Touch();

			if (MomentEditViewModel._Item == null && !_IsAdding)
			{
				_IsAdding = true;
				if (!string.IsNullOrEmpty(_Header != null ? _Header._HeaderText : mEntryName.ValueText))
					MomentImageClicked();
				else
					DialogService.Alert(Strings.MomentUniqueTitle, Strings.MomentAddPhotoHelp);
				_IsAdding = false;
			}
			((ListView)sender).SelectedItem = null;
		}

		/// <summary>
		/// Checks the title first. An empty title, or a new title already used by another moment,
		/// shows an alert and restores _CurrentTitle before returning. The photo is uploaded under
		/// _CurrentTitle and added to _MomentNewList, and the typed title is applied later on Save.
		/// </summary>
		public async void MomentImageClicked()
		{
			RxStats.LogAction("MomentenFoto.Naam", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			try
			{
				var Name = _Header != null ? _Header._HeaderText : mEntryName.ValueText;
				if (string.IsNullOrEmpty(Name))
				{
					if (string.IsNullOrEmpty(_CurrentTitle))
						DialogService.Alert(Strings.EditMoment, Strings.EmptyMomentTitleAlert);
					else
						DialogService.Alert(Strings.EditMoment, string.Format(Strings.EmptyMomentSaveAlert, _CurrentTitle));
					if (_Header != null)
						_Header.SetHeaderText(_CurrentTitle);
					mEntryName.ValueText = _CurrentTitle;
					return;
				}
				if (Name != _CurrentTitle && MomentService.Instance.MomentExistWithTitle(Name))
				{
					DialogService.Alert(Strings.ErrorDuplicate, Strings.ErrorDuplicateTitle);
					if (_Header != null)
						_Header.SetHeaderText(_CurrentTitle);
					mEntryName.ValueText = _CurrentTitle;
					return;
				}

				// Each return below and the end of the method call Unblock, which pairs with this
				// Block.
				ScreensaverPage.Block();
				var mediaPicker = new RxMediaPicker();
				string PhotoAction = string.Empty;
				Media.Plugin.Abstractions.MediaFile storePhotoMedia = null;
				// The camera option is offered only when the device reports a camera.
				if (mediaPicker.HasCamera())
					PhotoAction = await Acr.UserDialogs.UserDialogs.Instance.ActionSheetAsync(Strings.AskSelectPhotoCamera, "cancel", null, Strings.SelectPhotoFromCamera, Strings.SelectPhotoFromLibrary, Strings.CANCEL);
				else
					PhotoAction = await Acr.UserDialogs.UserDialogs.Instance.ActionSheetAsync(Strings.AskSelectPhotoLibrary, "cancel", null, Strings.SelectPhotoFromLibrary, Strings.CANCEL);

				if (PhotoAction == Strings.SelectPhotoFromCamera)
				{
					//Camera 
					storePhotoMedia = await mediaPicker.TakePicture();
					if (storePhotoMedia == null)
					{
						ScreensaverPage.Unblock();
						return;
					}
					RxStats.LogAction("MomentenFoto.VanCamera", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
				}
				else if (PhotoAction == Strings.SelectPhotoFromLibrary)
				{
					storePhotoMedia = await mediaPicker.SelectPicture();
					if (storePhotoMedia == null)
					{
						ScreensaverPage.Unblock();
						return;
					}
					RxStats.LogAction("MomentenFoto.VanBibliotheek", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
				}
				else if (PhotoAction == Strings.CANCEL)
				{
					ScreensaverPage.Unblock();
					return;
				}
				else if (PhotoAction == Strings.SelectPhotoFromMoments)
				{
				}

				// Any answer from the sheet that matches none of the branches above leaves the
				// media null and shows the retry alert.
				if (storePhotoMedia == null)
				{
					await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(Strings.ErrorAndTryAgain, Strings.MomentSelectAPhoto, Strings.OK);
				}
				else
				{
					Console.WriteLine("SelectPicture: selected :" + storePhotoMedia.Path + " , " + storePhotoMedia.Path + ":, stream size:" + storePhotoMedia.GetStream().Length);

					// Duplicates are detected by file name alone, through MomentService.
					var Filename = System.IO.Path.GetFileName(storePhotoMedia.Path);
					if (MomentService.Instance.MomentExistWithFilename(Filename))
					{
						DialogService.ShowError(Strings.ErrorMomentPhotoAlreadyExists);
						ScreensaverPage.Unblock();
						return;
					}

					var StreamPhoto = storePhotoMedia.GetStream();

					var UserList = new List<User>();
					DialogService.ShowLoading(Strings.SavingPhotos);

					UserList.Add(AccountService.Instance.Patient);

					Console.WriteLine("Sending stream:" + StreamPhoto.Length + ", pos:" + StreamPhoto.Position);
					// The stream is rewound so the upload reads from the start, whatever position
					// it was left at.
					StreamPhoto.Position = 0;
					// The time comes from GetNewDate, placing the photo just before the group's
					// last moment.
					var moment = await MomentService.Instance.SendMoment(StreamPhoto, UserList, GetNewDate(), _CurrentTitle, string.Empty, Filename);
					if (moment != null)
					{
						_MomentNewList.Add(moment);
						FillAgenda();
						MobileMomentsPage._IsDirty = true;
					}

					DialogService.HideLoading();
					if (moment == null)
						DialogService.ShowError(Strings.ErrorAndTryAgain);
				}
			}
			catch (Exception exc)
			{
				RxLogger.Log("EXC", exc.Message + ", " + exc.StackTrace);
				DialogService.HideLoading();
				DialogService.ShowError(Strings.ErrorAndTryAgain);
			}
			ScreensaverPage.Unblock();
		}

		/// <summary>
		/// The last entry is the oldest after FillAgenda's newest-first sort, so the new time is
		/// one minute before it. For example, an oldest time of 10:00 gives 09:59, and an empty or
		/// null group gives now minus one minute.
		/// </summary>
		public DateTime GetNewDate()
		{
			DateTime retVal = System.DateTime.Now;
			if (_MomentGroupList != null && _MomentGroupList.Count > 0)
				retVal = _MomentGroupList[_MomentGroupList.Count - 1].TimeSent;
			return retVal.AddMinutes(-1);
		}

		public string GetTitle()
		{
			if (_MomentGroupList != null && _MomentGroupList.Count > 0)
				return _MomentGroupList[0].Title;
			else
				return GetUniqueTitle();
		}

		/// <summary>
		/// The first candidate is the base title followed by a trailing space; after that come base
		/// plus " 1" through " 998". The first candidate MomentService does not report as taken is
		/// returned. If all are taken, the bare base title is returned.
		/// </summary>
		public static string GetUniqueTitle()
		{
			string Title = Strings.MomentUniqueTitle;
			string Number = string.Empty;

			for (int i = 1; i < 1000; i++)
			{
				var UniqueTitle = Title + " " + Number;
				if (!MomentService.Instance.MomentExistWithTitle(UniqueTitle))
					return UniqueTitle;

				Number = i + string.Empty;
			}
			return Title;
		}

		/// <summary>
		/// async void, so UpdateCurrentTitle does not wait for these server updates before
		/// refreshing the local store.
		/// </summary>
		public async void MomentChanged(Moment pMoment)
		{
			Console.WriteLine("Moment:" + pMoment.Id + " changed");
			await MomentService.Instance.Update(pMoment);
		}

		/// <summary>
		/// After confirmation the photo leaves whichever list holds it, gets its old description
		/// back, and moves to the delete list. The rows are then rebuilt. The server deletion waits
		/// for Save or Delete.
		/// </summary>
		private void _DoDelete(MomentEditViewModel pMoment)
		{
			if (pMoment != null)
			{
				DialogService.Confirm(Strings.Confirm, Strings.PhotoConfirmDelete, pConfirm =>
				{
					if (pConfirm)
					{
						if (_MomentGroupList.Contains(pMoment._Item))
							_MomentGroupList.Remove(pMoment._Item);
						if (_MomentNewList.Contains(pMoment._Item))
							_MomentNewList.Remove(pMoment._Item);
						pMoment._Item.Description = pMoment._OldDescription;
						_MomentDeleteList.Add(pMoment._Item);

						FillAgenda();
					}
				});
			}
		}

		/// <summary>
		/// Rows go in this order: header, saved photos newest first, new photos newest first, then
		/// the add row with no item and no delete callback. With the header and the add row the
		/// count is at least 2, so Delete is shown whenever _Header is set. An exception is only
		/// written to the console, and the view keeps its previous rows.
		/// </summary>
		private void FillAgenda()
		{
			try
			{
				_Agenda = new List<MomentEditViewModel>();

				if (_Header != null)
					_Agenda.Add(_Header);

				if (_MomentGroupList != null)
				{
					_MomentGroupList.Sort((A, B) => DateTime.Compare(B.TimeSent, A.TimeSent));
					foreach (var Moment in _MomentGroupList)
						_Agenda.Add(new MomentEditViewModel(Moment, _MomentGroupList, pMoment => _DoDelete(pMoment)));
				}
				if (_MomentNewList != null)
				{
					_MomentNewList.Sort((A, B) => DateTime.Compare(B.TimeSent, A.TimeSent));
					foreach (var Moment in _MomentNewList)
						_Agenda.Add(new MomentEditViewModel(Moment, _MomentGroupList, pMoment => _DoDelete(pMoment)));
				}
				_Agenda.Add(new MomentEditViewModel(null, _MomentGroupList, null));

				_AgendaView.ItemsSource = _Agenda;

				lDelete.IsVisible = _Agenda.Count > 1;
			}
			catch (Exception exc)
			{
				Console.WriteLine(exc.ToString());
			}

		}

		/// <summary>
		/// Sends two "userrefresh" commands of type moments, one addressed to the patient id and
		/// one to "mz" plus that id. Nothing is sent when there is no patient id.
		/// </summary>
		public void SendMomentUpdateMsg()
		{
			var PatientId = AccountService.Instance.GetPatientUniqueId();
			if (!string.IsNullOrEmpty(PatientId))
			{
				var cmd = new RxNotificationCMD("userrefresh", AccountService.Instance.GetUniqueId(), PatientId);
				cmd.Set("type", "moments");
				cmd.Set("userid", PatientId);
				cmd.Set("device", PatientId);
				cmd.Set("device", ModelData.UniqueInstanceId);
				RxNotificationHub.SendCmd(cmd);
				Task.Delay(100);
				cmd = new RxNotificationCMD("userrefresh", AccountService.Instance.GetUniqueId(), "mz" + PatientId);
				cmd.Set("type", "moments");
				cmd.Set("userid", PatientId);
				cmd.Set("device", ModelData.UniqueInstanceId);
				RxNotificationHub.SendCmd(cmd);
			}
		}

		/// <summary>
		/// Confirm-dialog callbacks: each clears _IsReturning and pops the page on a yes answer.
		/// </summary>
		private void OnReturnConfirm(bool pConfirm)
		{
			_IsReturning = false;
			if (pConfirm)
				InternalReturn();
		}

		private void OnCancelConfirm(bool pConfirm)
		{
			_IsReturning = false;
			if (pConfirm)
				InternalReturn();
		}

	}
}
