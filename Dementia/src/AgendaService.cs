using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Dementia.AzureCustomAuth;
using Dementia.AzureCustomAuth.Handlers;
using Microsoft.WindowsAzure.MobileServices;

namespace Dementia
{
	public class AgendaService
	{
		private static AgendaService instance;
		public event EventHandler AppointmentChanged;
		/// <summary>
		/// Holds the ReasonPhrase of the last failed service call. Only
		/// MobileServiceInvalidOperationException sets it. Other exceptions are swallowed and leave
		/// it as it was.
		/// </summary>
		public string ErrorCode = string.Empty;
		private DateTime AgendaListStartDate;
		private DateTime AgendaListEndDate;

		private AgendaService()
		{
			AgendaList = new ObservableCollection<Appointment>();
		}

		public static AgendaService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new AgendaService();
				}
				return instance;
			}
		}

		public ObservableCollection<Appointment> AgendaList { get; set; }

		/// <summary>
		/// Appends to AgendaList without clearing it, so call Clear first to avoid duplicates. The
		/// server result is sorted here before it is added.
		/// </summary>
		public async Task RefreshList2()
		{
			ZumoAuthHeaderHandler lZumoAuthHeaderHandler = new ZumoAuthHeaderHandler() { InnerHandler = new HttpClientHandler() };
			MobileServiceClient lClient = new MobileServiceClient(AccountService.ApplicationURI, lZumoAuthHeaderHandler) { SerializerSettings = ServiceHelper.JsonSerializerSettings };
			try
			{
				string lUserId = Settings.Current.AppSettings[ModelData.LoginUserKey];


				Dictionary<string, string> lParamater = new Dictionary<string, string>();
				lParamater["userId"] = lUserId;

				// This code has been added because we need some boundaries for what is read from the database,
				// otherwise this will give problems if your at the end of the agenda.
				// In this example, two years subjected from the current date.
				DateTime lEndDate = DateTime.Now.AddYears(2);

				List<Appointment> lUserAgendaList = await lClient.InvokeApiAsync<List<Appointment>>("Agenda", HttpMethod.Get, lParamater);

				List<Appointment> lSorted = lUserAgendaList.OrderBy(appointment => appointment.TimeStart).ToList();

				foreach (Appointment lApp in lSorted)
				{
					ZapNotifier.SetNotification(lApp);

					AgendaService.Instance.AgendaList.Add(lApp);
				}

				AgendaListStartDate = DateTime.Now;
				AgendaListEndDate = lEndDate;
			}
			catch (Exception pIException)
			{
				if (pIException is MobileServiceInvalidOperationException)
				{
					ErrorCode = ((MobileServiceInvalidOperationException)pIException).Response.ReasonPhrase;
				}
			}
		}

		/// <summary>
		/// Appends to AgendaList without clearing it. There is no lower bound on TimeStart, so past
		/// appointments are included. The recorded start is today's midnight.
		/// </summary>
		public async Task RefreshList()
		{
			ZumoAuthHeaderHandler lZumoAuthHeaderHandler = new ZumoAuthHeaderHandler() { InnerHandler = new HttpClientHandler() };
			MobileServiceClient lClient = new MobileServiceClient(AccountService.ApplicationURI, lZumoAuthHeaderHandler) { SerializerSettings = ServiceHelper.JsonSerializerSettings };
			try
			{
				string userId = Settings.Current.AppSettings[ModelData.LoginUserKey];

				// This code has been added because we need some boundaries for what is read from the database,
				// otherwise this will give problems when close to the end of the agenda.
				// In this example, two years subjected from the current date.
				DateTime lEndDate = DateTime.Now.AddYears(2);

				IMobileServiceTable<Appointment> lUserTable = lClient.GetTable<Appointment>();

				List<Appointment> lUserAgendaList = await lUserTable
					.Where(m => m.UserId == userId && m.TimeStart <= lEndDate)
					.OrderBy(m => m.TimeStart)
					.ToListAsync();

				foreach (Appointment lApp in lUserAgendaList)
				{
					ZapNotifier.SetNotification(lApp);

					AgendaService.Instance.AgendaList.Add(lApp);
				}

				AgendaListStartDate = DateTime.Now.Date;
				AgendaListEndDate = lEndDate;
			}
			catch (Exception pIException)
			{
				if (pIException is MobileServiceInvalidOperationException)
				{
					ErrorCode = ((MobileServiceInvalidOperationException)pIException).Response.ReasonPhrase;
				}
			}
		}

		public async Task ExtendList()
		{
			ZumoAuthHeaderHandler lZumoAuthHeaderHandler = new ZumoAuthHeaderHandler() { InnerHandler = new HttpClientHandler() };
			MobileServiceClient lClient = new MobileServiceClient(AccountService.ApplicationURI, lZumoAuthHeaderHandler) { SerializerSettings = ServiceHelper.JsonSerializerSettings };
			try
			{
				string userId = Settings.Current.AppSettings[ModelData.LoginUserKey];
				// The strict ">" pairs with the "<=" used when the previous range was loaded, so
				// an appointment starting exactly at the old end date is not fetched twice. This
				// relies on a refresh having set AgendaListEndDate first.
				DateTime lStartDate = AgendaListEndDate;
				DateTime lEndDate = lStartDate.AddYears(2);

				IMobileServiceTable<Appointment> lUserTable = lClient.GetTable<Appointment>();

				List<Appointment> lUserAgendaList = await lUserTable
					.Where(m => m.UserId == userId && m.TimeStart > lStartDate && m.TimeStart <= lEndDate)
					.OrderBy(m => m.TimeStart)
					.ToListAsync();

				// Appending keeps the list sorted because every fetched start is later than the
				// old end date, and the earlier loads stopped at that end date.
				foreach (Appointment lApp in lUserAgendaList)
				{
					ZapNotifier.SetNotification(lApp);

					AgendaService.Instance.AgendaList.Add(lApp);
				}

				// The end only advances after a successful fetch, so a failed call leaves the
				// window unchanged and a retry asks for the same range.
				AgendaListEndDate = lEndDate;
			}
			catch (Exception pIException)
			{
				if (pIException is MobileServiceInvalidOperationException)
				{
					ErrorCode = ((MobileServiceInvalidOperationException)pIException).Response.ReasonPhrase;
				}
			}

		}

		public async Task<Appointment> Create(Appointment pAppointment)
		{
			ZumoAuthHeaderHandler lZumoAuthHeaderHandler = new ZumoAuthHeaderHandler() { InnerHandler = new HttpClientHandler() };
			MobileServiceClient lClient = new MobileServiceClient(AccountService.ApplicationURI, lZumoAuthHeaderHandler) { SerializerSettings = ServiceHelper.JsonSerializerSettings };
			// Insert the appointment into the remote table.
			try
			{
				// The Id checked below is the one the insert writes back into pAppointment.
				await lClient.GetTable<Appointment>().InsertAsync(pAppointment);
			}
			catch (Exception pIException)
			{
				if (pIException is MobileServiceInvalidOperationException)
				{
					ErrorCode = ((MobileServiceInvalidOperationException)pIException).Response.ReasonPhrase;
				}
				// A null return means the insert failed. Check ErrorCode for the reason.
				return null;
			}

			ZapNotifier.SetNotification(pAppointment);

			// Templates are never placed in AgendaList. Only concrete appointments are shown.
			if (!AgendaService.Instance.IsTemplate(pAppointment))
			{
				// Check if it in the list, if not, add it. It may be that we were already
				// notified by Azure.
				if (AppointmentExists(pAppointment.Id))
				{
					// The event is raised even when the item is already present, so listeners
					// still refresh.
					if (AppointmentChanged != null)
					{
						AppointmentChanged.Invoke(this, new System.EventArgs());
					}
				}
				else
				{
					DateTime lTimeStartAdd = pAppointment.TimeStart;

					// The new item goes after every item with an equal or earlier start, so ties
					// keep their arrival order. For example, with starts 9, 10, 10, 11, inserting
					// a 10 gives index 3. An empty list gives index 0.
					int lIndex = 0;
					foreach (Appointment lApp in AgendaList)
					{
						if (lTimeStartAdd < lApp.TimeStart)
						{
							break;
						}
						lIndex += 1;
					}
					AgendaList.Insert(lIndex, pAppointment);

					if (AppointmentChanged != null)
					{
						AppointmentChanged.Invoke(this, new System.EventArgs());
					}
				}
			}

			return pAppointment;
		}

		public async Task<bool> Update(Appointment pAppointment)
		{
			ZumoAuthHeaderHandler lZumoAuthHeaderHandler = new ZumoAuthHeaderHandler() { InnerHandler = new HttpClientHandler() };
			MobileServiceClient lClient = new MobileServiceClient(AccountService.ApplicationURI, lZumoAuthHeaderHandler) { SerializerSettings = ServiceHelper.JsonSerializerSettings };
			// Update the appointment in the remote table.
			try
			{
				await lClient.GetTable<Appointment>().UpdateAsync(pAppointment);
			}
			catch (Exception pIException)
			{
				if (pIException is MobileServiceInvalidOperationException)
				{
					ErrorCode = ((MobileServiceInvalidOperationException)pIException).Response.ReasonPhrase;
				}
				return false;
			}

			ZapNotifier.SetNotification(pAppointment);

			return true;
		}

		public async Task<bool> UpdateAndCreate(Appointment pAppointment, Appointment pNewAppointment)
		{
			ZumoAuthHeaderHandler lZumoAuthHeaderHandler = new ZumoAuthHeaderHandler() { InnerHandler = new HttpClientHandler() };
			MobileServiceClient lClient = new MobileServiceClient(AccountService.ApplicationURI, lZumoAuthHeaderHandler) { SerializerSettings = ServiceHelper.JsonSerializerSettings };
			// This happens when a user has an appointment changed for a specific date and then
			// pushes the 'Done' button to close the appliction and summit the planning.
			// We create a new appointment for a specific date and we update the instance (template) of it;
			try
			{
				// The new appointment is inserted before the template is touched. If the insert
				// fails, the template is unchanged. If the update fails, the new appointment
				// already exists on the server, but false is returned and the list is not changed.
				await lClient.GetTable<Appointment>().InsertAsync(pNewAppointment);

				// The fields are not zero-padded, so a time of 9:07:02 is written as 9:7:2. The
				// counter is read and then incremented, and it advances even if the update below
				// fails.
				pAppointment.CreatePrevRepeatString = String.Format("{0}-{1}-{2} {3}:{4}:{5} #{6}",
					DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
					DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second,
					ModelData.CreatePrevRepeatInstance++);

				await lClient.GetTable<Appointment>().UpdateAsync(pAppointment);
			}
			catch (Exception pIException)
			{
				if (pIException is MobileServiceInvalidOperationException)
				{
					ErrorCode = ((MobileServiceInvalidOperationException)pIException).Response.ReasonPhrase;
				}
				return false;
			}

			ZapNotifier.SetNotification(pNewAppointment);
			ZapNotifier.SetNotification(pAppointment);
			
			Appointment lTemplate = FindTemplate(pAppointment);
			if (lTemplate == null)
			{
				// The appointment is not a repetive appointments (i.e. there is no instance)
				// so we need to remove the current appointment and add the new updated appointment.
				await lClient.GetTable<Appointment>().DeleteAsync(pAppointment);

				// Cancel the old alarm.
				ZapNotifier.DeleteNotification(pAppointment);

				AgendaList.Remove(pAppointment);
			}
			else
			{
				// This appointment is an instance of a repetitive appointment, which has changed.
				// So we need to create a new appointments with the same id of the old one.
				// With this technique we will preserve the history.
				// Actually we are producing new history internally, when we update).
			}

			// Insert a new (temporary) appointment.
			DateTime lTimeStartAdd = pNewAppointment.TimeStart;

			int lIndex = 0;
			foreach (Appointment lApp in AgendaList)
			{
				if (lTimeStartAdd < lApp.TimeStart)
				{
					break;
				}
				lIndex += 1;
			}
			AgendaList.Insert(lIndex, pNewAppointment);

			if (AppointmentChanged != null)
			{
				AppointmentChanged.Invoke(this, new System.EventArgs());
			}

			return true;
		}

		public async Task<bool> SplitInstanceFromTemplate(Appointment pTemplate, Appointment pNewAppointment, Appointment pContinueAppointment)
		{
			ZumoAuthHeaderHandler lZumoAuthHeaderHandler = new ZumoAuthHeaderHandler() { InnerHandler = new HttpClientHandler() };
			MobileServiceClient lClient = new MobileServiceClient(AccountService.ApplicationURI, lZumoAuthHeaderHandler) { SerializerSettings = ServiceHelper.JsonSerializerSettings };
			// Break down a repeative instance from its template, by first creating
			// a new appointment that snips off the repetitive part from the input template.
			// Next this template is updated, so that its start date starts where the instance ended.
			// With this technique we separate the two appointment and the history is preserved.
			try
			{
				await lClient.GetTable<Appointment>().InsertAsync(pNewAppointment);

				pTemplate.CreatePrevRepeatString = String.Format("{0}-{1}-{2} {3}:{4}:{5} #{6}",
					DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
					DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second,
					ModelData.CreatePrevRepeatInstance++);

				await lClient.GetTable<Appointment>().UpdateAsync(pTemplate);

			}
			catch (Exception pIException)
			{
				if (pIException is MobileServiceInvalidOperationException)
				{
					ErrorCode = ((MobileServiceInvalidOperationException)pIException).Response.ReasonPhrase;
				}
				return false;
			}

			ZapNotifier.SetNotification(pNewAppointment);
			ZapNotifier.SetNotification(pTemplate);

			if (pContinueAppointment != null)
			{
				if (AppointmentExists(pContinueAppointment.Id))
				{
					// Nothing to do.
				}
				else
				{
					// Replace the instance, which need to be repeated after the new appointment,
					// with this new repeating appointment, keeping the Id in case we now may need
					// to make this one into an instance too.
					try
					{
						// A failure here returns false after the new appointment and the template
						// update were already written.
						await lClient.GetTable<Appointment>().InsertAsync(pContinueAppointment);
					}
					catch (Exception pIException)
					{
						if (pIException is MobileServiceInvalidOperationException)
						{
							ErrorCode = ((MobileServiceInvalidOperationException)pIException).Response.ReasonPhrase;
						}
						return false;
					}
					ZapNotifier.SetNotification(pContinueAppointment);
				}
			}
			
			// Insert a new (temporary) appointment.
			DateTime lTimeStartAdd = pNewAppointment.TimeStart;

			int lIndex = 0;
			foreach (Appointment lApp in AgendaList)
			{
				if (lTimeStartAdd < lApp.TimeStart)
				{
					break;
				}
				lIndex += 1;
			}
			AgendaList.Insert(lIndex, pNewAppointment);

			if (AppointmentChanged != null)
			{
				AppointmentChanged.Invoke(this, new System.EventArgs());
			}

			return true;
		}

		public async Task<bool> Delete(Appointment pAppointment)
		{
			ZumoAuthHeaderHandler lZumoAuthHeaderHandler = new ZumoAuthHeaderHandler() { InnerHandler = new HttpClientHandler() };
			MobileServiceClient lClient = new MobileServiceClient(AccountService.ApplicationURI, lZumoAuthHeaderHandler) { SerializerSettings = ServiceHelper.JsonSerializerSettings };
			
			// Cancel the old alarm.
			ZapNotifier.DeleteNotification(pAppointment);

			try
			{
				await lClient.GetTable<Appointment>().DeleteAsync(pAppointment);
			}
			catch (Exception pIException)
			{
				if (pIException is MobileServiceInvalidOperationException)
				{
					ErrorCode = ((MobileServiceInvalidOperationException)pIException).Response.ReasonPhrase;
				}
				return false;
			}

			if (!AgendaService.Instance.IsTemplate(pAppointment))
			{
				if (AgendaList.Contains(pAppointment))
				{
					// Remove appointment from the list in order to
					// refresh the application view.
					AgendaList.Remove(pAppointment);

					if (AppointmentChanged != null)
					{
						AppointmentChanged.Invoke(this, new System.EventArgs());
					}
				}
			}

			return true;
		}

		public Appointment FindTemplate(Appointment pAppointment)
		{
			// This clears ErrorCode as a side effect. IsTemplate and AppointmentExists call it, so
			// a code set by an earlier failure can be wiped before the caller reads it.
			ErrorCode = string.Empty;
			if ((pAppointment != null) && !string.IsNullOrEmpty(pAppointment.TemplateId))
			{
				foreach (Appointment lApp in AgendaList)
				{
					if (lApp.Id == pAppointment.TemplateId)
					{
						return lApp;
					}
				}
			}
			return null;
		}

		public bool AppointmentExists(string pId)
		{
			ErrorCode = string.Empty;
			if (!string.IsNullOrEmpty(pId))
			{
				foreach (Appointment lApp in AgendaList)
				{
					if (lApp.Id == pId)
					{
						return true;
					}
				}
			}
			return false;
		}

		public Appointment Find(string pId)
		{
			// Unlike AppointmentExists, a null or empty pId is not rejected here and can match
			// items without an Id.
			foreach (Appointment lApp in AgendaList)
			{
				if (lApp.Id == pId)
				{
					return lApp;
				}
			}
			return null;
		}

		/// <summary>
		/// This is true only when the appointment's TemplateId points to an item in AgendaList that
		/// equals the appointment itself.
		/// </summary>
		public bool IsTemplate(Appointment pAppointment)
		{
			Appointment lTemplate = FindTemplate(pAppointment);

			if (lTemplate != null)
			{
				return pAppointment.Equals(lTemplate);
			}
			return false;
		}

		/// <summary>
		/// Valid only while AgendaList stays sorted by TimeStart. An empty list falls back to
		/// ModelData.FirstAppDate.
		/// </summary>
		public DateTime StartDateAgenda
		{
			get
			{
				// Find the earliest starting time in the AgendaList.
				return ((AgendaList != null) && (AgendaList.Count > 0)) ? AgendaList[0].TimeStart : ModelData.FirstAppDate;
			}
		}

		public async Task<bool> HasItems(string pUserId)
		{
			MobileServiceClient lClient = new MobileServiceClient(AccountService.ApplicationURI, new ZumoAuthHeaderHandler()) { SerializerSettings = ServiceHelper.JsonSerializerSettings };
			return (await lClient.GetTable<Appointment>().Where(m => m.UserId == pUserId).Take(1).ToListAsync()).Count > 0;
		}

		public void Clear()
		{
			AgendaList.Clear();

			// Without this test a crash appears when the phone is needed the second time (later).
			if (AppointmentChanged != null)
			{
				// Listeners receive a null sender here, unlike the other raises.
				AppointmentChanged(null, new EventArgs());
			}

			// Delete the subscription of the app. page on the event.
			AppointmentChanged = null;

			// Do not trigger when the user changes the enabled switch in the user settings.
			RxAlarmPage.OnAppointmentChangedEnabled = false;
		}
	}
}
