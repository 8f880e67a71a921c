using System;

namespace Dementia
{
	/// <summary>
	/// A row of the phone's agenda: an appointment with its log of that day, or an empty row
	/// (Appointment null) for adding one on _StartDate.
	/// </summary>
	public class AppointmentViewModel
	{
		public ModelAppointment Appointment;
		public Appointmentlog _Log;
		public DateTime _StartDate;

		public AppointmentViewModel(ModelAppointment pAppointment, Appointmentlog pLog)
		{
			Appointment = pAppointment;
			_Log = pLog;
			if (pAppointment != null)
			{
				_StartDate = pAppointment.StartDate;
			}
		}

		public bool IsConfirmed
		{
			get { return _Log != null && _Log.IsConfirmed; }
		}

		public bool IsExpired
		{
			get { return Appointment != null ? Appointment.IsExpired : ModelData.ClearTimeDate(_StartDate) < ModelData.ClearTimeDate(DateTime.Now); }
		}

		public bool IsToday
		{
			get { return Appointment != null ? Appointment.IsToday : ModelData.ClearTimeDate(_StartDate) == ModelData.ClearTimeDate(DateTime.Now); }
		}
	}
}
