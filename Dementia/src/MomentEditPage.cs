/*
 * Lets the user create or edit a "moment", a group of photos that share one title, and keeps the
 * server in step with the edit. The constructor builds the page and three button commands: Save,
 * Cancel and Delete. FillAgenda rebuilds the photo list from three lists: the moments already
 * stored under the title, the photos uploaded in this session, and the photos removed in this
 * session. The first two lists fill the list rows and decide what Save commits or Cancel discards.
 * Save renames and re-dates every moment through UpdateCurrentTitle, then notifies other devices
 * and pops the page through InternalReturn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;


using System.Timers;
using System.IO;
using XLabs.Serialization;


namespace Dementia
{
	class MomentEditPage: MobilePage
	{
		/// <summary>
		/// The name and date entries are created in every case and serve as a fallback title and
		/// date source when _Header is null; they also receive the restored title after a rejected
		/// save.
		/// </summary>
		private RxLabelEntry				mEntryName;
		private RxLabelDatePicker			mEntryDate;
		private RxOptionContentView			_Informatie;
		private RxOptionContentView			_Momenten;
		private bool						_IsReturning;
		/// <summary>
		/// Moments stored under _CurrentTitle. Each rename reloads this list from MomentService by
		/// title.
		/// </summary>
		private List<Moment>				_MomentGroupList;
		private string						_CurrentTitle;
		public RxImageButton				lCancel;
		private RxImageButton				lDelete;
		private RxImageButton				lSave;
		private Grid						HeaderGrid;
		private ListView					_AgendaView;
		private MomentEditViewModel			_Header;
		/// <summary>
		/// Reentry guard around the add-photo row in OnSelection.
		/// </summary>
		private bool						_IsAdding;
		/// <summary>
		/// Set by the constructor: false when an existing list was passed in, true otherwise. It
		/// picks the confirm title and the logged action.
		/// </summary>
		private bool						_IsNew				= true;
		/// <summary>
		/// Photos uploaded during this page's lifetime. Cancel deletes them on the server, while
		/// Save merges them into _MomentGroupList.
		/// </summary>
		private List<Moment>				_MomentNewList		= new List<Moment>();
		/// <summary>
		/// Moments removed on this page that are deleted on the server when Save or Delete runs.
		/// _DoDelete and the Delete command fill it.
		/// </summary>
		private List<Moment>				_MomentDeleteList	= new List<Moment>();

		/// <summary>
		/// Rows bound to the list view. FillAgenda replaces this list on each refresh rather than
		/// changing it in place.
		/// </summary>
		public List<MomentEditViewModel>	_Agenda			{ get; set; }
		public DateTime						MomentDate		
		{ 
			// Sources in priority order: the header date, then the date picker, then the first
			// moment's TimeSent with its time cleared, and DateTime.MinValue when none of these
			// exist.
			get
			{
				if (_Header != null)		return _Header._HeaderDate;
				if (mEntryDate != null)		return mEntryDate.Value;
				if (_MomentGroupList!= null && _MomentGroupList.Count > 0) 
				{
					return ModelData.ClearTimeDate(_MomentGroupList[0].TimeSent);
				}
				return DateTime.MinValue;
			}
			set
			{
				// The setter clears the time, then spaces the moments one minute apart going
				// forward. For a cleared date d, three moments get d, d+1 min and d+2 min.
				DateTime dt = value;

				dt = ModelData.ClearTimeDate(dt);
				if(_Header != null)		_Header._HeaderDate = dt;

				foreach(Moment m in _MomentGroupList)
				{
					m.TimeSent = dt;
					dt			= dt.AddMinutes(1);
				}
			} 
		}

		public MomentEditPage(string pCurTitle,List<Moment> pList)
		{
            // _CurrentTitle is the title the moment was opened with. Validation compares typed
            // titles against it, and rejected edits are reset to it.
            _CurrentTitle = pCurTitle;

            Title						= Strings.Moment;

			NavigationPage.SetHasNavigationBar(this, false);

			// On a fresh instance the auto-property starts null, so this gives the list view an
			// empty source until FillAgenda runs in OnAppearing.
			if (_Agenda == null)
			{
				_Agenda						= new List<MomentEditViewModel>();
			}

			try
			{
				NavigationPage.SetHasNavigationBar(this, false);
				ScreensaverPage.Touch();

				if (_AgendaView == null)
				{
					// Each row is a MomentEditCell, and ItemSelected drives the add-photo row.
					_AgendaView 			= new ListView(ListViewCachingStrategy.RecycleElement)
					{
						ItemTemplate		= new DataTemplate(typeof(MomentEditCell)),
						ItemsSource			= _Agenda,
						HasUnevenRows		= true,
						SeparatorVisibility	= SeparatorVisibility.None,
						BackgroundColor		= Color.Transparent,
						HorizontalOptions	= LayoutOptions.Fill,
						VerticalOptions		= LayoutOptions.Start
					};
					_AgendaView.ItemSelected	+= OnSelection;
				}

				// Save. It stops without internet. It rejects an empty title, and it rejects a
				// title that differs from _CurrentTitle and is already used by another moment;
				// both rejections restore the old title in the header and name field.
				Command lSaveCommand 		= new Command(async (o)=> 
				{
					App.myScreensaver.ResetTimer ();

					if (!App.Instance.CheckInternet()) 
					{
						return;
					}
										
                    string lTitle   = string.Empty;

                    lTitle   = _Header != null ? _Header._HeaderText : mEntryName.ValueText;
					if(string.IsNullOrEmpty(lTitle))
					{
                        if (string.IsNullOrEmpty(_CurrentTitle))
                        {
                            DialogService.Alert(Strings.EditMoment, Strings.EmptyMomentTitleAlert);
                        }
                        else
                        {
							DialogService.Alert(Strings.EditMoment, string.Format(Strings.EmptyMomentSaveAlert,_CurrentTitle));
                        }

                        if (_Header != null)    _Header.SetHeaderText(_CurrentTitle);          
                        mEntryName.ValueText	    = _CurrentTitle;
                        return;                    
					}

                    if ((lTitle != _CurrentTitle) && MomentService.Instance.MomentExistWithTitle(lTitle))
					{
						DialogService.Alert(Strings.ErrorDuplicate, Strings.ErrorDuplicateTitle);

                        if (_Header != null)    _Header.SetHeaderText(_CurrentTitle);
                        mEntryName.ValueText            = _CurrentTitle;

                        return;
					}

					// The photos added here join the moment, which takes the typed title.
					_MomentGroupList.AddRange(_MomentNewList);
					// The photos removed in this session are deleted on the server before the
					// moment is reloaded by its title.
					foreach(Moment lm in _MomentDeleteList)
						await MomentService.Instance.Delete(lm);
					// This must run after the merge above, so the new photos get the typed title
					// and fresh dates. It also makes _CurrentTitle the typed title.
					UpdateCurrentTitle(lTitle);
					SendMomentUpdateMsg();
					InternalReturn();
				});

				// Cancel. _IsReturning stops a second tap from opening another confirm while one
				// is pending. Pending work counts as uploaded photos, removed photos, or rows
				// whose Description differs from _OldDescription.
				Command lReturn				= new Command((o)=> 
				{
					if (!App.Instance.CheckInternet()) 
					{
						return;
					}
					if(_IsReturning)	return;
					_IsReturning = true;

                    int       lDownload		= 0;

                    foreach (MomentEditViewModel lItem in _Agenda)
                    {
						if(lItem._Item != null && lItem._Item.Description != lItem._OldDescription)		lDownload++;
                    }

					if (_MomentNewList.Count > 0 || _MomentDeleteList.Count > 0 ||lDownload > 0)
					{
						DialogService.Confirm((_IsNew ? Strings.MomentCreate : Strings.MomentEdit), Strings.EditMomentsCancelled, async (pConfirm) =>
													{
														// The guard is released before the answer is
														// checked, so a declined confirm lets Cancel be
														// tapped again.
														_IsReturning = false;
														if(!pConfirm) return;
														// The photos uploaded in this session are discarded on the server too.
														foreach(Moment lm in _MomentNewList)
															await MomentService.Instance.Delete(lm);
														InternalReturn();
													});
					}
					else
					{
						// With nothing pending, the moments list is told there is nothing to
						// refresh.
						MomentsPage._IsDirty		= false;
						InternalReturn();
						_IsReturning = false;
					}
				});

				// Delete removes the whole moment, meaning every moment stored under the title now
				// in the name field, plus any photos already queued for removal.
				Command lDelCommand 		= new Command((o)=> 
				{
					ScreensaverPage.Block();

					if (App.Instance.CheckInternet()) 
					{
						DialogService.Confirm(Strings.Confirm, Strings.MomentConfirmDelete, async (pConfirm) =>
							{
								if(!pConfirm)
								{
									_IsReturning = false;
									return;
								}
								// All moments stored under the title in the name field are deleted.
								// Contains() stops the same moment from being added twice.
								List<Moment> llist = MomentService.Instance.GetThisMoment(mEntryName.ValueText);
								foreach(Moment lm in llist)
								{
									if(!_MomentDeleteList.Contains(lm))  _MomentDeleteList.Add(lm);
								}
								foreach(Moment lm in _MomentDeleteList)
									await MomentService.Instance.Delete(lm);
								// Marks the moments list for refresh and tells other devices
								// before leaving.
								MomentsPage._IsDirty = true;
								SendMomentUpdateMsg();

	                            _IsReturning = false;
								InternalReturn();
							});
					}
					ScreensaverPage.Unblock();
				});
				// The header row sits first in the list and holds the editable title and date. The
				// constructor replaces the placeholder text and date further down.
				_Header				= new MomentEditViewModel("title",DateTime.Now);
				// Static hand-off, so the cell template can reach the same header model that the
				// page reads titles and dates from.
				MomentEditCell._Header	= _Header;
				HeaderGrid			= new MantelZorgerHeader()
				{
					Title			= Strings.MomentsOf,
					Subtitle		= AccountService.Instance.Patient.FullName,
					RefreshEnabled	= false,
				};

				mEntryName				= new RxLabelEntry
				{
					Text				= Strings.MomentSetUniqueTitle,
					ValueText			= _CurrentTitle,
					Placeholder			= string.Empty,

					TextColor			= RxColors.DESKTOP_TEXT_COLOR,
					FontFamily			= "DIN-Medium",
					FontSize			= RxFonts.FontsizeM,
					FontFamilyEntry		= "DIN-Regular",
					FontSizeEntry		= RxFonts.FontsizeMPlus,

					ValueHeightRequest	= RxFonts.LabelSizeMPlus,
					Orientation			= XLabs.Enums.ImageOrientation.ImageOnBottom,
					HorizontalOptions	= LayoutOptions.Fill,
					VerticalOptions		= LayoutOptions.Start,

					OnTextChanged       = OnNameChangedEvent,
				};

				mEntryDate				= new RxLabelDatePicker
				{
					IsEnabled			= false,
					Text				= Strings.MomentDate,
					Value				= DateTime.Now,

					TextColor			= RxColors.DESKTOP_TEXT_COLOR,
					FontFamily			= "DIN-Medium",
					FontSize			= RxFonts.FontsizeM,

					PickerFontFamily	= "DIN-Regular",
					PickerFontSize		= RxFonts.FontsizeMPlus,
					Orientation			= XLabs.Enums.ImageOrientation.ImageOnBottom,
					ValueHeightRequest	= RxFonts.LabelSizeMPlus,
					HorizontalOptions	= LayoutOptions.Fill,
					VerticalOptions		= LayoutOptions.Start,

					OnDateChanged       = OnDateChangedEvent,
				};

				_Informatie			= new RxOptionContentView
				{
					BackgroundColor		= RxColors.TABLE_COLOM1_COLOR,
					TitleText			= Strings.Moment,
					TitleColor			= RxColors.TABLE_COLOM2_COLOR,
					TitleTextColor		= RxColors.DESKTOP_TEXT_COLOR,
					HorizontalTitleAlignment= TextAlignment.Center,
					HorizontalOptions	= LayoutOptions.Fill,
					VerticalOptions		= LayoutOptions.Start,

					ContentView			= new StackLayout
					{
						Padding			= new Thickness(0),
						VerticalOptions	= LayoutOptions.Start,

						Children =
						{
							mEntryName,
							mEntryDate,
							new ContentView				{ HeightRequest = Preferences._Padding},
						}
					},
				};


				_Momenten			= new RxOptionContentView
				{
					BackgroundColor		= RxColors.TABLE_COLOM1_COLOR,
					TitleText			= Strings.Fotos,
					TitleColor			= RxColors.TABLE_COLOM2_COLOR,
					TitleTextColor		= RxColors.DESKTOP_TEXT_COLOR,
					HorizontalTitleAlignment= TextAlignment.Center,
					HorizontalOptions	= LayoutOptions.Fill,
					VerticalOptions		= LayoutOptions.Start,

					ContentView			= _AgendaView,
				};

				// Centres the photo list and narrows it to the screen width minus two side widths.
				if (_Header != null && _Momenten != null)
				{
					_Momenten.HorizontalOptions 	= LayoutOptions.Center;
					_Momenten.WidthRequest 			= Preferences._ScreenWidth - Preferences._DesktopSideWidth * 2;
				}

				double lIconSize	= ModelSettings.ScaleUniform(38);

				lDelete				= new RxImageButton
				{
					Padding				= Preferences._PaddingSmall,
					BackgroundColor		= Color.Transparent,
					BorderWidth			= 2,
					BorderRadius		= (int)RxFonts.LabelSizeL/2,
					BorderColor			= RxColors.MOBILE_TAB_COLOR,

					WidthRequest		= ModelSettings.ScaleUniform(255),
					HeightRequest		= RxFonts.LabelSizeL,

					Text				= Strings.DELETE,
					TextColor			= RxColors.DESKTOP_TEXT_COLOR,
					FontFamily			= "DIN-Medium",
					FontSize			= RxFonts.FontsizeBtnM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment	= TextAlignment.Center,

					IconSource			= RxImageSource.FromFile("icRemove.png"),
					IconHeightRequest	= lIconSize,
					IconWidthRequest	= lIconSize,
					IconOrientation		= XLabs.Enums.ImageOrientation.ImageToLeft,
					ButtonColor			= RxColors.HEADER_TEXT_COLOR,

					HorizontalOptions 	= LayoutOptions.Center,
					VerticalOptions 	= LayoutOptions.Center,
					Command 			= lDelCommand
				};
				lDelete.Label.HorizontalOptions 	= LayoutOptions.Center;
				lDelete.Label.VerticalOptions 		= LayoutOptions.Center;
				lDelete.Icon.TranslationX			= Preferences._Padding;
				// Hidden until FillAgenda decides whether there are rows to delete.
				lDelete.IsVisible					= false;

				lSave				= new RxImageButton
				{
					Padding				= Preferences._PaddingSmall,
					BackgroundColor		= Color.Transparent,
					BorderWidth			= 2,
					BorderRadius		= (int)RxFonts.LabelSizeL/2,
					BorderColor			= RxColors.MOBILE_TAB_COLOR,

					WidthRequest		= ModelSettings.ScaleUniform(255),
					HeightRequest		= RxFonts.LabelSizeL,

					Text				= Strings.Save,
					TextColor			= RxColors.DESKTOP_TEXT_COLOR,
					FontFamily			= "DIN-Medium",
					FontSize			= RxFonts.FontsizeBtnM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment	= TextAlignment.Center,

					IconSource			= RxImageSource.FromFile("icsave2.png"),
					IconHeightRequest	= lIconSize,
					IconWidthRequest	= lIconSize,
					IconOrientation		= XLabs.Enums.ImageOrientation.ImageToRight,
					CircleSource		= RxImageSource.FromFile("tabbkg.png"),
					ButtonColor			= RxColors.HEADER_TEXT_COLOR,

					HorizontalOptions 	= LayoutOptions.Center,
					VerticalOptions 	= LayoutOptions.Center,
					Command 			= lSaveCommand
				};
				lSave.Label.HorizontalOptions 	= LayoutOptions.Center;
				lSave.Label.VerticalOptions 	= LayoutOptions.Center;
				lSave.Icon.TranslationX			= -Preferences._Padding;
				lSave.CopyIconSettingsToCircleImage();

				lCancel				= new RxImageButton
				{
					Padding				= Preferences._PaddingSmall,
					BackgroundColor		= Color.Transparent,
					BorderWidth			= 2,
					BorderRadius		= (int)RxFonts.LabelSizeL/2,
					BorderColor			= RxColors.MOBILE_TAB_COLOR,

					WidthRequest		= ModelSettings.ScaleUniform(255),
					HeightRequest		= RxFonts.LabelSizeL,

					Text				= Strings.CANCEL,
					TextColor			= RxColors.DESKTOP_TEXT_COLOR,
					FontFamily			= "DIN-Medium",
					FontSize			= RxFonts.FontsizeBtnM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment	= TextAlignment.Center,

					IconSource			= RxImageSource.FromFile("iccancel2.png"),
					IconHeightRequest	= lIconSize,
					IconWidthRequest	= lIconSize,
					IconOrientation		= XLabs.Enums.ImageOrientation.ImageToLeft,
					CircleSource		= RxImageSource.FromFile("tabbkg.png"),
					ButtonColor			= RxColors.HEADER_TEXT_COLOR,

					HorizontalOptions 	= LayoutOptions.Center,
					VerticalOptions 	= LayoutOptions.Center,
					Command 			= lReturn
				};
				lCancel.Label.HorizontalOptions 	= LayoutOptions.Center;
				lCancel.Label.VerticalOptions 		= LayoutOptions.Center;
				lCancel.Icon.TranslationX			= Preferences._Padding;
				lCancel.CopyIconSettingsToCircleImage();

				// Three equal columns in a fixed order: Cancel, Delete, Save.
				var lBottomMenubar 	= new Grid
										{
											Padding				= 1,
											HorizontalOptions   = LayoutOptions.Fill,
											VerticalOptions     = LayoutOptions.End,
											RowSpacing			= 0,
											ColumnSpacing		= 1,
											RowDefinitions	=
											{
												new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
											},
											ColumnDefinitions =
											{
												new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
												new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
												new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
											},
										};
				lBottomMenubar.Children.Add(lCancel,0, 0);
				lBottomMenubar.Children.Add(lDelete,1, 0);
				lBottomMenubar.Children.Add(lSave,2, 0);

				// Three fixed-height rows. The middle row gets whatever screen height the header
				// and the bottom bar leave.
				var grid = new Grid { 
										Padding				= 0,
										RowSpacing			= 0,
										ColumnSpacing		= 0,
										BackgroundColor		= RxColors.DESKTOP_BKG_COLOR,
										HorizontalOptions	= LayoutOptions.Fill,
										VerticalOptions		= LayoutOptions.StartAndExpand,
										RowDefinitions = 
										{ 
											new RowDefinition { Height = new GridLength( Preferences._HeaderHeight, GridUnitType.Absolute) } ,
											new RowDefinition { Height = new GridLength( Preferences._ScreenHeight - Preferences._HeaderHeight - Preferences._PopupNavigationHeight, GridUnitType.Absolute) } ,
											new RowDefinition { Height = new GridLength( Preferences._PopupNavigationHeight, GridUnitType.Absolute) }
										},
										ColumnDefinitions =
										{
											new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
										},
									};
				grid.Children.Add(HeaderGrid,0,0);

				// With a header row, the list alone fills the middle row. Otherwise a scroll view
				// stacks the name/date block above the list.
				if (_Header != null)
				{
					grid.Children.Add(_Momenten,0,1);
				}
				else
				{
					grid.Children.Add(new XLabs.Forms.Controls.ExtendedScrollView()
					{
						HeightRequest		= Preferences._ScreenHeight - Preferences._HeaderHeight - Preferences._PopupNavigationHeight,
						Content			= new StackLayout
						{
							Padding			= new Thickness(ModelSettings.ScaleX(100),Preferences._PaddingLarge),
							HorizontalOptions= LayoutOptions.Fill,
							VerticalOptions	= LayoutOptions.Start,

							Children =
							{
								_Informatie,
								_Momenten,
							}
						},
					}
						,0,1);
				}

				grid.Children.Add(lBottomMenubar,0,2);

				Content						= grid;

				// A null list means a new moment; a given list is the existing moment, and its
				// first item supplies the shown date.
				if (pList == null)
				{
					_MomentGroupList		=  new List<Moment>();

					_IsNew = true;
					if(_Header != null)
					{
						_Header.SetHeaderText(_CurrentTitle);
						_Header.SetHeaderDate(DateTime.Now);
					}
				}
				else
				{
					_MomentGroupList		= pList;
					_IsNew = false;

					if (pList.Count > 0)
					{
						if(_Header != null)
						{
							_Header.SetHeaderText(_CurrentTitle);
							_Header.SetHeaderDate(pList[0].TimeSent);
						}
						mEntryName.ValueText	= _CurrentTitle;
						mEntryDate.Value		= pList[0].TimeSent;
					}
				}
			}
			catch(Exception e)
			{
				string lText	= e.ToString();

				// Any failure while building the page is shown to the user as the exception text.
				DisplayAlert(Title, lText, Strings.EULA_OKBTN, Strings.CANCEL);
			}
			Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " Construct mijn Dag End");
        }

		protected override void OnAppearing() 
		{
			RxStats.LogPage("Moment.Edit");
			// The popup task window stays off while this page is visible; OnDisappearing turns it
			// back on.
			WMService.Instance.DisablePopupTaskWindow ();
			if (_IsNew)
				RxStats.LogAction("Momenten.Edit.OpenNew",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
			else		
				RxStats.LogAction("Momenten.Edit.Open",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);

			base.OnAppearing ();
			// The list is rebuilt on every appearance, so returning from the photo picker shows
			// current rows.
			FillAgenda ();
			DialogService.HideLoading();
        }

		protected override void OnDisappearing() 
		{
			Console.WriteLine (DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " OnDisappearing: ");
			base.OnDisappearing ();
			WMService.Instance.EnablePopupTaskWindow ();
		}

		/// <summary>
		/// Pops this page and, when the page underneath is a MomentsPage, makes it visible and asks
		/// it to update.
		/// </summary>
		public async void InternalReturn()
		{
			RxStats.LogAction("Momenten.Edit.Close",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
			await Navigation.PopAsync();

			if(App.Instance.Navigation.CurrentPage as MomentsPage != null)
			{
				(App.Instance.Navigation.CurrentPage as MomentsPage).IsVisible	= true;
				(App.Instance.Navigation.CurrentPage as MomentsPage).DoUpdateAppearing (false);
			}
		}

		/// <summary>
		/// Clearing the name only marks the list dirty when this moment has photos, stored, new or
		/// removed. Any non-empty text always marks it dirty.
		/// </summary>
		private void OnNameChangedEvent(string pText)
		{
			ScreensaverPage.Touch();

			if (string.IsNullOrEmpty(pText))
			{
				MomentsPage._IsDirty |= (_MomentGroupList.Count > 0 || _MomentNewList.Count > 0 || _MomentDeleteList.Count > 0);
            }
			else
			{ 
				MomentsPage._IsDirty = true;
			}
		}

		private void OnDateChangedEvent(DateTime pDate)
		{
			ScreensaverPage.Touch();

			MomentsPage._IsDirty = true;
		}

		/// <summary>
		/// Renames every moment to pTitle and re-dates them one minute apart going backward from
		/// the cleared header (or picker) date. For a cleared date d: d, d−1 min, d−2 min. An empty
		/// title changes nothing.
		/// </summary>
		public void UpdateCurrentTitle (string pTitle)
		{
			var ldt	= ModelData.ClearTimeDate(_Header != null ? _Header._HeaderDate : mEntryDate.Value);

            if (!string.IsNullOrEmpty(pTitle))
            {
                foreach (Moment m in _MomentGroupList)
                {
                    if (m != null)
                    {
                        m.Title = pTitle;
						m.TimeSent	= ldt;
						ldt			= ldt.AddMinutes (-1);
						// MomentChanged is async void, so each server update starts here and is
						// not awaited.
						MomentChanged (m);
                    }
					MomentsPage._IsDirty = true;
                }
                // Commits the renames locally, then reloads the group by its new title so later
                // edits work on the stored set.
                MomentService.Instance.UpdateMomentsDb();
                _MomentGroupList    = MomentService.Instance.GetThisMoment(pTitle);
                _CurrentTitle = pTitle;
            }
		}

		/// <summary>
		/// The row with a null _Item is the add-photo row that FillAgenda appends last. Other rows
		/// handle their own taps.
		/// </summary>
		private void OnSelection(object sender, SelectedItemChangedEventArgs e)
		{
			MomentEditViewModel lvm	 		= e.SelectedItem as MomentEditViewModel;

			if(lvm == null) return;

			ScreensaverPage.Touch();
			if(lvm._Item == null && !_IsAdding)
			{
				_IsAdding	= true;

				var pTitle		= (_Header != null ? _Header._HeaderText : mEntryName.ValueText);
				// A photo can only be added once the moment has a title.
				if(!string.IsNullOrEmpty(pTitle))
				{
					MomentImageClicked();
				}
				else
				{
					DialogService.Alert(Strings.MomentUniqueTitle, Strings.MomentAddPhotoHelp);
				}
				_IsAdding	= false;
			}
			((ListView)sender).SelectedItem	= null;
		}

		/// <summary>
		/// Repeats Save's title checks, then asks for a camera or library photo and uploads it. The
		/// screensaver is blocked for the whole pick, and each early return unblocks it.
		/// </summary>
		public async void MomentImageClicked()
		{
            string lTitle   = _Header != null ? _Header._HeaderText : mEntryName.ValueText;
			if(string.IsNullOrEmpty(lTitle))
			{
                if (string.IsNullOrEmpty(_CurrentTitle))
                {
                    DialogService.Alert(Strings.EditMoment, Strings.EmptyMomentTitleAlert);
                }
                else
                {
					DialogService.Alert(Strings.EditMoment, string.Format(Strings.EmptyMomentSaveAlert,_CurrentTitle));
                }

                if (_Header != null)    _Header.SetHeaderText(_CurrentTitle);          
                mEntryName.ValueText	    = _CurrentTitle;
                return;                    
			}

            if ((lTitle != _CurrentTitle) && MomentService.Instance.MomentExistWithTitle(lTitle))
			{
				DialogService.Alert(Strings.ErrorDuplicate, Strings.ErrorDuplicateTitle);

                if (_Header != null)    _Header.SetHeaderText(_CurrentTitle);
                mEntryName.ValueText            = _CurrentTitle;

                return;
			}
			ScreensaverPage.Block();

			RxMediaPicker lPicker 		= new RxMediaPicker();
			string lAction 				= string.Empty;
			Media.Plugin.Abstractions.MediaFile lPickedFile = null;

			// The camera choice is only offered when the device reports a camera.
			if(lPicker.HasCamera ())
			{
				lAction 					= await UserDialogs.Instance.ActionSheetAsync(Strings.AskSelectPhotoCamera, "cancel", null, Strings.SelectPhotoFromCamera, Strings.SelectPhotoFromLibrary, Strings.CANCEL);
			}
			else
			{
				lAction 					= await UserDialogs.Instance.ActionSheetAsync(Strings.AskSelectPhotoLibrary, "cancel", null, Strings.SelectPhotoFromLibrary, Strings.CANCEL);
			}

			if (lAction == Strings.SelectPhotoFromCamera)
			{
				lPickedFile					= await lPicker.TakePicture (false);
				if (lPickedFile == null)
				{
					ScreensaverPage.Unblock ();
					return;
				}
				RxStats.LogAction("MomentenFoto.VanCamera",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);

			}
			else if (lAction == Strings.SelectPhotoFromLibrary)
			{
				lPickedFile					= await lPicker.SelectPicture();
				if (lPickedFile == null)
				{
					ScreensaverPage.Unblock ();
					return;
				}
				RxStats.LogAction("MomentenFoto.VanBibliotheek",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
			}
			else if (lAction == Strings.CANCEL)
			{
				ScreensaverPage.Unblock ();
				return;
			}

			// Any answer that matched none of the branches above leaves no file and ends here.
			if (lPickedFile == null) 
			{
				await UserDialogs.Instance.AlertAsync(Strings.ErrorAndTryAgain, Strings.MomentSelectAPhoto, Strings.OK);
			} 
			else 
			{
				Console.WriteLine ("SelectPicture: selected :" + lPickedFile.Path + " , "+ lPickedFile.Path + ":, stream size:" +lPickedFile.GetStream().Length);

				var bareFileName = System.IO.Path.GetFileName(lPickedFile.Path);
				// The duplicate check compares only the bare file name, so the same file picked
				// from another folder is still refused.
				if (MomentService.Instance.MomentExistWithFilename(bareFileName))
				{
					DialogService.ShowError(Strings.ErrorMomentPhotoAlreadyExists);
				}
				else
				{
					var lStream						= lPickedFile.GetStream();
					List<User> lUsers		= new List<User>();
					DialogService.ShowLoading(Strings.SavingPhotos);

					lUsers.Add(AccountService.Instance.Patient);
					Console.WriteLine("Sending stream:" + lStream.Length + ", pos:"+lStream.Position);
					// Rewinds before upload so the whole stream is sent.
					lStream.Position = 0;

					// Uploads under _CurrentTitle, addressed to the patient alone. GetNewDate
					// places the photo one minute before the oldest stored one.
					var pMoment					= await MomentService.Instance.SendMoment(lStream, lUsers, GetNewDate (), _CurrentTitle, string.Empty, bareFileName);
					if (pMoment != null)
					{
						_MomentNewList.Add (pMoment);
						FillAgenda ();
                        MomentsPage._IsDirty = true;
					}
					DialogService.HideLoading();
					if (pMoment == null)
						DialogService.ShowError(Strings.ErrorAndTryAgain);
				}
			}
			ScreensaverPage.Unblock ();
		}

		public async void MomentChanged(Moment pMoment)
		{
			System.Console.WriteLine("Moment:" + pMoment.Id + " changed");

			await MomentService.Instance.Update (pMoment);
		}

		/// <summary>
		/// Returns one minute before the last moment's TimeSent, or one minute before now when
		/// there are no moments. After FillAgenda's newest-first sort, the last moment is the
		/// oldest.
		/// </summary>
		public DateTime GetNewDate()
		{
			DateTime ldt	= DateTime.Now;

			if(_MomentGroupList != null && _MomentGroupList.Count > 0)
				ldt		= _MomentGroupList[_MomentGroupList.Count - 1].TimeSent;

			return ldt.AddMinutes (-1);

		}
        /// <summary>
        /// Returns the first moment's title, or a free generated title for an empty group.
        /// </summary>
        public string GetTitle()
        {
            if (_MomentGroupList != null && _MomentGroupList.Count > 0)
            {
                return _MomentGroupList[0].Title;
            }
            return MomentEditPage.GetUniqueTitle();
        }
        /// <summary>
        /// Candidates in order are the base name plus a trailing space, then the base name plus "
        /// 1", " 2" and so on up to " 998". The first unused one wins, and the bare base name is
        /// returned if all are taken. For example, if "X " and "X 1" exist, the result is "X 2".
        /// </summary>
        public static string GetUniqueTitle()
        {
            string lName = Strings.MomentUniqueTitle;
            string lCounter = string.Empty;

            for (int i = 1; i < 1000; i++)
            {
                string lMomentName = lName + " " + lCounter;
                if (!MomentService.Instance.MomentExistWithTitle(lMomentName))
                {
                    return lMomentName;
                }

                lCounter = i.ToString();
            }

            return lName;

        }
		/// <summary>
		/// Removes one photo from whichever list holds it and queues it for server deletion on
		/// Save. Its description is reset first, so Cancel's change count does not count it.
		/// </summary>
		private void _DoDelete(MomentEditViewModel pMoment)
		{
			if(pMoment != null)
			{
				DialogService.Confirm(Strings.Confirm, Strings.PhotoConfirmDelete, (pConfirm)=>
				{
					if(pConfirm)
					{
						if(_MomentGroupList.Contains(pMoment._Item))	_MomentGroupList.Remove(pMoment._Item);
						if(_MomentNewList.Contains(pMoment._Item))		_MomentNewList.Remove(pMoment._Item);
						pMoment._Item.Description		= pMoment._OldDescription;
						_MomentDeleteList.Add(pMoment._Item);
						FillAgenda();
					}
				});
			}
		}
		private void FillAgenda()
		{
			try
			{
				// A new list is built and assigned to ItemsSource, so the view rebinds instead of
				// tracking changes in place.
				_Agenda	 						= new List<MomentEditViewModel>();

				if (_Header != null)
				{
					_Agenda.Add(_Header);
				}
				if(_MomentGroupList != null)
				{
					// sort 
					_MomentGroupList.Sort(delegate(Moment A, Moment B){
							{
								// B before A sorts the newest TimeSent first.
								return DateTime.Compare(B.TimeSent, A.TimeSent);
							}
						});

					foreach(Moment o in _MomentGroupList)
					{
						_Agenda.Add(new MomentEditViewModel (o, _MomentGroupList, (pMoment) =>
							{
								_DoDelete(pMoment);
							}));
					}
				}
				
				if(_MomentNewList != null)
				{
					// sort 
					_MomentNewList.Sort(delegate(Moment A, Moment B){
						{
							return DateTime.Compare(B.TimeSent, A.TimeSent);
						}
					});

					foreach(Moment o in _MomentNewList)
					{
						// New photos are also given _MomentGroupList, not _MomentNewList.
						_Agenda.Add(new MomentEditViewModel (o, _MomentGroupList, (pMoment) =>
							{
								_DoDelete(pMoment);
							}));
					}
				}

				// The trailing row with no moment is the add-photo row that OnSelection reacts to.
				_Agenda.Add(new MomentEditViewModel (null, _MomentGroupList, null));

				_AgendaView.ItemsSource 		= _Agenda;

				// Delete is shown only when the agenda holds more than one row.
				lDelete.IsVisible				= (_Agenda.Count > 1);
			}
			catch(Exception e)
			{
				// Build errors are only logged, so the previous agenda stays bound.
				Console.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// Sends two "userrefresh" commands of type "moments" carrying this device's instance id.
		/// The first goes to the patient's id and the second to the same id with "mz" in front.
		/// Nothing is sent when the patient id is empty.
		/// </summary>
		public void SendMomentUpdateMsg()
		{
			var lPatientId 			= AccountService.Instance.GetPatientUniqueId();
			if(!string.IsNullOrEmpty(lPatientId))				
			{	
				RxNotificationCMD	lCmd	= new RxNotificationCMD("userrefresh",AccountService.Instance.GetUniqueId(),lPatientId);
				lCmd.Set("type","moments");
				lCmd.Set("userid",lPatientId);
				lCmd.Set("device",ModelData.UniqueInstanceId);
				RxNotificationHub.SendCmd(lCmd);
				System.Threading.Tasks.Task.Delay (100);

				lCmd			= new RxNotificationCMD("userrefresh",AccountService.Instance.GetUniqueId(),"mz" + lPatientId);
				lCmd.Set("type","moments");
				lCmd.Set("userid",lPatientId);
				lCmd.Set("device",ModelData.UniqueInstanceId);
				RxNotificationHub.SendCmd(lCmd);
			}
		}
	}
}
