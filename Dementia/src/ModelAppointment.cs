using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Dementia
{
	/// <summary>
	/// An appointment as the agenda pages show and edit it, around a stored Appointment. A
	/// repeating Appointment is shown as one instance per day (ModelData.GetAppointments clones it
	/// onto the day): an instance has no Id of its own and names its series by TemplateId.
	/// </summary>
	public class ModelAppointment : INotifyPropertyChanged
	{
		private Appointment _Appointment;
		public DateTime mShowTime;
		public bool IsShown;

		public event PropertyChangedEventHandler PropertyChanged;

		public ModelAppointment(Appointment pAppointment)
		{
			_Appointment = pAppointment;
		}

		/// <summary>
		/// A new appointment of one day; it expires at its end.
		/// </summary>
		public ModelAppointment(TAgendaType pType, string pTitle, DateTime pStartDate, DateTime pEndDate)
		{
			_Appointment = new Appointment()
			{
				Type = (int)pType,
				Title = pTitle,
				TimeStart = pStartDate,
				TimeEnd = pEndDate,
				ExpireDate = pEndDate
			};
		}

		protected virtual void OnPropertyChanged(string pName)
		{
			var lChanged = PropertyChanged;
			if (lChanged != null)
			{
				lChanged(this, new PropertyChangedEventArgs(pName));
			}
		}

		/// <summary>
		/// The stored appointment: its own Id, or for an instance the Id of its series.
		/// </summary>
		public string ID
		{
			get { return string.IsNullOrEmpty(_Appointment.Id) ? _Appointment.TemplateId : _Appointment.Id; }
		}

		/// <summary>
		/// The first appointment of the series, or the appointment itself; the logs and alarm
		/// confirmations are kept under this id.
		/// </summary>
		public string TemplateId
		{
			get { return string.IsNullOrEmpty(_Appointment.TemplateId) ? _Appointment.Id : _Appointment.TemplateId; }
		}

		public bool ExistsInDatabase
		{
			get { return !string.IsNullOrEmpty(ID); }
		}

		public bool IsRepeatInstance
		{
			get { return string.IsNullOrEmpty(_Appointment.Id) && !string.IsNullOrEmpty(_Appointment.TemplateId); }
		}

		public DateTime StartDate
		{
			get { return _Appointment.TimeStart; }
			set { _Appointment.TimeStart = value; OnPropertyChanged("StartDate"); }
		}

		public DateTime EndDate
		{
			get { return _Appointment.TimeEnd; }
			set { _Appointment.TimeEnd = value; OnPropertyChanged("EndDate"); }
		}

		/// <summary>
		/// The last day the series shows (ModelData.GetAppointments).
		/// </summary>
		public DateTime ExpireDate
		{
			get { return _Appointment.ExpireDate; }
			set { _Appointment.ExpireDate = value; OnPropertyChanged("ExpireDate"); }
		}

		public TAgendaType Type
		{
			get { return (TAgendaType)_Appointment.Type; }
			set { _Appointment.Type = (int)value; OnPropertyChanged("Type"); }
		}

		public TRepeatType RepeatType
		{
			get { return (TRepeatType)_Appointment.RepeatType; }
			set { _Appointment.RepeatType = (int)value; OnPropertyChanged("RepeatType"); }
		}

		public string Title
		{
			get { return _Appointment.Title; }
			set { _Appointment.Title = value; OnPropertyChanged("Title"); }
		}

		public string Description
		{
			get { return _Appointment.Description; }
			set { _Appointment.Description = value; OnPropertyChanged("Description"); }
		}

		/// <summary>
		/// The title, or the default title of the type while it is empty.
		/// </summary>
		public string DisplayTitle
		{
			get { return string.IsNullOrEmpty(Title) ? ModelData.ConvertToDefaultTitle(Type) : Title; }
		}

		public string DisplayDescription
		{
			get { return string.IsNullOrEmpty(Description) ? ModelData.ConvertToDefaultDescription(Type) : Description; }
		}

		/// <summary>
		/// URL of the appointment's own picture; empty for the picture of its type.
		/// </summary>
		public string ImagePath
		{
			get { return _Appointment.ImageUrl; }
			set { _Appointment.ImageUrl = value; OnPropertyChanged("ImagePath"); }
		}

		public bool AlarmEnabled
		{
			get { return _Appointment.AlarmEnabled; }
			set { _Appointment.AlarmEnabled = value; OnPropertyChanged("AlarmEnabled"); }
		}

		/// <summary>
		/// Minutes before the start.
		/// </summary>
		public int AlarmTime
		{
			get { return _Appointment.PreAlarmTime; }
			set { _Appointment.PreAlarmTime = value; OnPropertyChanged("AlarmTime"); }
		}

		public int AlarmTime2
		{
			get { return _Appointment.PreAlarmTime2; }
			set { _Appointment.PreAlarmTime2 = value; OnPropertyChanged("AlarmTime2"); }
		}

		public int AlarmTime3
		{
			get { return _Appointment.PreAlarmTime3; }
			set { _Appointment.PreAlarmTime3 = value; OnPropertyChanged("AlarmTime3"); }
		}

		public bool AskConfirmation
		{
			get { return _Appointment.ConfirmationRequired; }
			set { _Appointment.ConfirmationRequired = value; OnPropertyChanged("AskConfirmation"); }
		}

		/// <summary>
		/// Over once its end time has passed.
		/// </summary>
		public bool IsExpired
		{
			get { return EndDate < DateTime.Now; }
		}

		public bool IsToday
		{
			get { return ModelData.ClearTimeDate(StartDate) == ModelData.ClearTimeDate(DateTime.Now); }
		}

		public bool IsFutureDay
		{
			get { return ModelData.ClearTimeDate(StartDate) > ModelData.ClearTimeDate(DateTime.Now); }
		}

		/// <summary>
		/// Confirmed on the alarm page for the day of this instance.
		/// </summary>
		public bool IsConfirmed
		{
			get { return AppointmentlogService.Instance.IsConfirmed(TemplateId, StartDate); }
		}

		public ImageSource GetTypeImage()
		{
			return string.IsNullOrEmpty(ImagePath) ? ModelData.ConvertToDefaultImage(Type) : ImageSource.FromUri(new Uri(ImagePath));
		}

		public string GetTypeUrl()
		{
			return ImagePath;
		}

		public string GetDurationString()
		{
			return StartDate.ToString("HH:mm") + " - " + EndDate.ToString("HH:mm");
		}

		public string GetStartDateString()
		{
			return StartDate.ToString("HH:mm");
		}

		/// <summary>
		/// A copy to edit: changes reach the stored appointment only through SaveToDatabase.
		/// </summary>
		public ModelAppointment Clone()
		{
			return new ModelAppointment(JsonConvert.DeserializeObject<Appointment>(JsonConvert.SerializeObject(_Appointment)));
		}

		/// <summary>
		/// Stores a new appointment for the patient, or the changes of a stored one. A changed
		/// instance splits its series: the series stops the day before, the instance is stored
		/// with the changes from that day on, and if it no longer repeats the rest of the series
		/// goes on after it. A single appointment expires at its end. pSendUpdate also tells the
		/// patient's and caregivers' devices.
		/// </summary>
		public async Task<bool> SaveToDatabase(bool pSendUpdate)
		{
			if (RepeatType == TRepeatType.Alleen_deze_datum)
			{
				_Appointment.ExpireDate = EndDate;
			}
			bool lOk;
			if (!ExistsInDatabase)
			{
				_Appointment.UserId = AccountService.Instance.GetPatientId();
				_Appointment.OwnerId = AccountService.Instance.User.Id;
				lOk = await AgendaService.Instance.Create(_Appointment) != null;
			}
			else if (IsRepeatInstance)
			{
				DateTime lDate = ModelData.ClearTimeDate(StartDate);
				Appointment lSeries = FindSeries(lDate);
				if (lSeries == null)
				{
					return false;
				}
				Appointment lContinue = RepeatType == TRepeatType.Alleen_deze_datum ? NextInstance(lSeries, lDate) : null;
				lSeries.ExpireDate = lDate.AddDays(-1);
				lOk = await AgendaService.Instance.SplitInstanceFromTemplate(lSeries, _Appointment, lContinue);
				if (lOk && lContinue != null && !AgendaService.Instance.AgendaList.Contains(lContinue))
				{
					AgendaService.Instance.AgendaList.Add(lContinue);
				}
			}
			else
			{
				Appointment lStored = AgendaService.Instance.Find(ID) ?? _Appointment;
				if (lStored != _Appointment)
				{
					JsonConvert.PopulateObject(JsonConvert.SerializeObject(_Appointment), lStored);
				}
				lOk = await AgendaService.Instance.Update(lStored);
			}
			if (lOk && pSendUpdate)
			{
				SendAgendaUpdateMessage();
			}
			return lOk;
		}

		/// <summary>
		/// Deletes the stored appointment; for an instance that is its whole series.
		/// </summary>
		public async Task<bool> Delete()
		{
			return await AgendaService.Instance.Delete(AgendaService.Instance.Find(ID) ?? _Appointment);
		}

		/// <summary>
		/// Takes the instance on pDate out of its series: the series stops the day before and a
		/// copy of it goes on from the next instance.
		/// </summary>
		public async Task<bool> DeleteTemplateInstance(DateTime pDate)
		{
			DateTime lDate = ModelData.ClearTimeDate(pDate);
			Appointment lSeries = FindSeries(lDate);
			if (lSeries == null)
			{
				return false;
			}
			Appointment lContinue = NextInstance(lSeries, lDate);
			lSeries.ExpireDate = lDate.AddDays(-1);
			bool lOk = await AgendaService.Instance.Update(lSeries);
			if (lOk && lContinue != null)
			{
				lOk = await AgendaService.Instance.Create(lContinue) != null;
			}
			return lOk;
		}

		/// <summary>
		/// Ends the series the day before pDate.
		/// </summary>
		public async Task<bool> DeleteTemplateAfter(DateTime pDate)
		{
			Appointment lSeries = FindSeries(ModelData.ClearTimeDate(pDate));
			if (lSeries == null)
			{
				return false;
			}
			lSeries.ExpireDate = ModelData.ClearTimeDate(pDate).AddDays(-1);
			return await AgendaService.Instance.Update(lSeries);
		}

		/// <summary>
		/// The stored repeating appointment whose days hold pDate: the first of the series or a
		/// part split off from it, which keeps the same TemplateId.
		/// </summary>
		private Appointment FindSeries(DateTime pDate)
		{
			foreach (Appointment lApp in AgendaService.Instance.AgendaList)
			{
				if ((lApp.Id == TemplateId || lApp.TemplateId == TemplateId) && lApp.RepeatType != (int)TRepeatType.Alleen_deze_datum &&
					ModelData.ClearTimeDate(lApp.TimeStart) <= pDate && pDate <= ModelData.ClearTimeDate(lApp.ExpireDate))
				{
					return lApp;
				}
			}
			return null;
		}

		/// <summary>
		/// A copy of the series from its first instance after pDate, or null when the series
		/// expires before that.
		/// </summary>
		private static Appointment NextInstance(Appointment pSeries, DateTime pDate)
		{
			DateTime lNext = pSeries.NextRepeatDate();
			for (int i = 2; lNext <= pDate; i++)
			{
				lNext = pSeries.NextRepeatDate(i);
			}
			return lNext <= ModelData.ClearTimeDate(pSeries.ExpireDate) ? pSeries.Clone(lNext) : null;
		}

		/// <summary>
		/// Tells the devices of the patient and the caregivers ("mz") to reload the agenda.
		/// </summary>
		public static void SendAgendaUpdateMessage()
		{
			string lPatientId = AccountService.Instance.GetPatientUniqueId();
			if (string.IsNullOrEmpty(lPatientId))
			{
				return;
			}
			foreach (string lTo in new string[] { lPatientId, "mz" + lPatientId })
			{
				RxNotificationCMD lCmd = new RxNotificationCMD("userrefresh", AccountService.Instance.GetUniqueId(), lTo);
				lCmd.Set("type", "agenda");
				lCmd.Set("userid", lPatientId);
				lCmd.Set("device", ModelData.UniqueInstanceId);
				RxNotificationHub.SendCmd(lCmd);
			}
		}

		/// <summary>
		/// The logbook is reloaded with the agenda.
		/// </summary>
		public static void SendLogbookUpdateMessage()
		{
			SendAgendaUpdateMessage();
		}
	}
}
