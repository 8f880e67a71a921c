/*
 * Edits an appointment's title and description through two labelled entry fields. Each text-change
 * handler copies the entry text into the bound appointment. Assigning Appointment fills the
 * entries from it, showing the type's default title or description as placeholder when the stored
 * text is empty. While bound, the view listens to the appointment's PropertyChanged and shows its
 * DisplayTitle or DisplayDescription as placeholder after a change.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Dementia
{
    internal class AppointmentTitleDescription : RxOptionContentView
	{
		private TAgendaType mAgendaType;
        public ModelAppointment mAppointment;
		private RxLabelEntry mTitle;
		private RxLabelEntry mDescription;

		public AppointmentTitleDescription()
		{
			BackgroundColor = RxColors.TABLE_COLOM1_COLOR;
			TitleText = Strings.AppointmentDescription;
			TitleColor = RxColors.TABLE_COLOM2_COLOR;
			TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;
			VerticalOptions = LayoutOptions.Fill;
			HorizontalOptions = LayoutOptions.Fill;
			if( mAppointment != null )
			{
				mAppointment.PropertyChanged += OnAgendaPropertyChanged;
			}
			mTitle = new RxLabelEntry
			{
				Text = Strings.AppointmentDescriptionTitle,
                ValueText = String.Empty,
                Placeholder = String.Empty,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HeightRequest = ModelSettings.ScaleY(80),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnTitleChangedEvent
			};
			mDescription = new RxLabelEntry
			{
				TranslationY = ModelSettings.ScaleY(20),
				Text = Strings.AppointmentDescription,
                ValueText = String.Empty,
                Placeholder = String.Empty,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HeightRequest = ModelSettings.ScaleY(80),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnDescriptionChangedEvent
			};
			var CommentList = new StackLayout();
			CommentList.Children.Add(mTitle);
			CommentList.Children.Add(mDescription);
			ContentView = CommentList;
		}

        /// <summary>
        /// AgendaType is only stored here; the default placeholders follow the appointment's own
        /// Type.
        /// </summary>
        public TAgendaType AgendaType
		{
			get{ return this.mAgendaType; }
			set
			{
				this.mAgendaType = value;
			}
		}

        public ModelAppointment Appointment
		{
			get{ return this.mAppointment; }
			set
			{
				this.mAppointment = value;
				if( this.mAppointment != null )
				{
					// Removing the handler before adding it keeps a single subscription when the
					// same appointment is assigned again.
					this.mAppointment.PropertyChanged -= this.OnAgendaPropertyChanged;
					this.mAppointment.PropertyChanged += this.OnAgendaPropertyChanged;

					if( this.mTitle != null )
					{
						// An empty title clears the entry and shows the default title for the
						// appointment's type as a hint.
						if( string.IsNullOrEmpty(this.mAppointment.Title) )
						{
							this.mTitle.ValueText = string.Empty;
							this.mTitle.Placeholder = ModelData.ConvertToDefaultTitle(this.mAppointment.Type);
						}
						else
						{
							this.mTitle.ValueText = this.mAppointment.Title;
						}
					}
					if( this.mDescription != null )
					{
						// Same rule as the title, using the type's default description.
						if( string.IsNullOrEmpty(this.mAppointment.Description) )
						{
							this.mDescription.ValueText = string.Empty;
							this.mDescription.Placeholder = ModelData.ConvertToDefaultDescription(this.mAppointment.Type);
						}
						else
						{
							this.mDescription.ValueText = this.mAppointment.Description;
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes each edit straight into the bound appointment; edits made with no appointment
		/// bound are dropped.
		/// </summary>
		private void OnTitleChangedEvent(string pText)
		{
            ScreensaverPage.Touch();
			if( this.mAppointment != null )
			{
				this.mAppointment.Title = pText;
			}
		}

		private void OnDescriptionChangedEvent(string pText)
		{
            ScreensaverPage.Touch();
			if( this.mAppointment != null )
			{
				this.mAppointment.Description = pText;
			}
		}

		private void OnAgendaPropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
            ScreensaverPage.Touch();
            ModelAppointment dItem = (ModelAppointment)sender;
			if( (dItem != null) && (e != null) )
			{
				// Property names are matched case-insensitively; other properties leave the
				// placeholders untouched.
				if( string.Compare(e.PropertyName, "Title", StringComparison.OrdinalIgnoreCase) == 0 )
				{
					this.mTitle.Placeholder = dItem.DisplayTitle;
				}
				if( string.Compare(e.PropertyName, "Description", StringComparison.OrdinalIgnoreCase) == 0 )
				{
					this.mDescription.Placeholder = dItem.DisplayDescription;
				}
			}
		}
	}
}
