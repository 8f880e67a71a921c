/*
 * Shows the eight agenda types as a scrolling list of toggle buttons and keeps exactly one of them
 * highlighted. Every button runs the same shared command, passing its own type as the parameter.
 * The command records the choice in SelectedAgendaType, unselects every other button, and copies
 * the type into the bound appointment when one is set. The constructor builds the list and then
 * runs the command for Dokter, so a type is selected before any appointment arrives. Assigning
 * AppointmentInstance later runs the command again with that appointment's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Dementia
{
    internal class AppointmentActivity : RxOptionContentView
    {
        public delegate void AgendaTypeChangedHandler(TAgendaType pType);
		public ModelAppointment mAppointment;
 		/// <summary>
 		/// Maps each agenda type to its button; the selection command walks this map to select one
 		/// entry and unselect the rest.
 		/// </summary>
 		private Dictionary<TAgendaType, RxToggleImage> lAgendaTypeButtons = new Dictionary<TAgendaType, RxToggleImage>(); 
		private Command mSelectCommand;

		public AppointmentActivity()
		{
			BackgroundColor = RxColors.TABLE_COLOM1_COLOR;
			TitleText = Strings.AppointmentActivitySectionTitle;
			TitleColor = RxColors.TABLE_COLOM2_COLOR;
			TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;
			// Acts as a radio group: the parameter is the chosen TAgendaType, and after the loop
			// only the button whose key equals it is selected.
			mSelectCommand = new Command(o =>
			{
                ScreensaverPage.Touch();
                this.SelectedAgendaType = (TAgendaType)o;
				foreach (KeyValuePair<TAgendaType, RxToggleImage> pair in this.lAgendaTypeButtons)
				{
					TAgendaType Id = pair.Key;
					if (Id != this.SelectedAgendaType)
					{
						pair.Value.UnSelect();
					}
					else
					{
						// With no appointment bound yet, only the visual selection and
						// SelectedAgendaType change.
						if(this.mAppointment != null)
						{
							this.mAppointment.Type = this.SelectedAgendaType;
							this.mAppointment.Title = this.mAppointment.Title;
							this.mAppointment.Description = this.mAppointment.Description;
						}
						pair.Value.Select();
					}
				}
			});
			lAgendaTypeButtons.Clear();
			var scroll = new ScrollView
			{
				VerticalOptions = LayoutOptions.Start, 
				HeightRequest = ModelSettings.ScaleY(230)
			};
            var actlist = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
			actlist.Children.Add(CreateListItem(TAgendaType.Dokter));
            actlist.Children.Add(CreateListItem(TAgendaType.Ziekenhuis));
            actlist.Children.Add(CreateListItem(TAgendaType.Medicijnen));
            actlist.Children.Add(CreateListItem(TAgendaType.Verjaardag));
            actlist.Children.Add(CreateListItem(TAgendaType.Eten_en_drinken));
            actlist.Children.Add(CreateListItem(TAgendaType.Vuilnis));
            actlist.Children.Add(CreateListItem(TAgendaType.Activiteit));
            actlist.Children.Add(CreateListItem(TAgendaType.Anders));
            scroll.Content = actlist;
            ContentView = scroll;
            // Runs after all eight buttons exist, so the default selection reaches each of them.
            this.mSelectCommand.Execute(TAgendaType.Dokter);
        }

		public TAgendaType AgendaType{get; set;}
		public TAgendaType SelectedAgendaType {get; private set;}
		public ModelAppointment AppointmentInstance
		{
			get { return this.mAppointment; }
            set 
            { 
                mAppointment = value;
                // A null appointment leaves the current selection as it is.
                if (this.mSelectCommand != null && this.mAppointment != null)
				{
					this.mSelectCommand.Execute(this.mAppointment.Type);
				}
			}
		}

		private class AgendaTypeItem
		{
            public AgendaTypeItem(TAgendaType pType)
			{
				this.Type = pType;
			}
            public TAgendaType Type{get; private set;}
		}

		private RxToggleImage CreateListItem(TAgendaType pType)
		{
            // Width and height use the uniform scale of 34, while the image and text heights use
            // the vertical scale of 44.
            double iImageSize = ModelSettings.ScaleUniform(34);
            double iImageSizeH = ModelSettings.ScaleY(44);
            // Assigning by key replaces any earlier button for the same type, so the map holds one
            // button per type.
            lAgendaTypeButtons[pType] = new RxToggleImage
			{
				NormalImage = ModelData.ConvertToDefaultIcon(pType),
				SelectedImage = ModelData.ConvertToDefaultIcon(pType),
                IsSelected = false,
                WidthRequest = iImageSize,
                HeightRequest = iImageSize,
                ImageHeightRequest = iImageSizeH,
                ImageOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
				Text = ModelData.ConvertToTypeName(pType),
				NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
				BackgroundColor = Color.Transparent,
				SelectedBackgroundColor = RxColors.HEADER_BKG_COLOR,
				SelectedTextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeM + 4,
                TextHeightRequest = iImageSizeH,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				Command = mSelectCommand,
				CommandParameter = pType
			};
			return lAgendaTypeButtons[pType];
		}
	}
}
