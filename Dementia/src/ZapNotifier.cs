using System;
using System.Collections.Generic;

namespace Dementia
{
	/// <summary>
	/// The device's appointment notifications (plain stand-in: no notification is shown): one per
	/// appointment with its alarm on, at its start, kept by appointment id.
	/// </summary>
	public static class ZapNotifier
	{
		private static readonly Dictionary<string, DateTime> _Notifications = new Dictionary<string, DateTime>();

		public static void SetNotification(Appointment pAppointment)
		{
			DeleteNotification(pAppointment);
			if (pAppointment.AlarmEnabled)
			{
				lock (_Notifications)
				{
					_Notifications[pAppointment.Id ?? string.Empty] = pAppointment.TimeStart;
				}
				Console.WriteLine("[notification] " + pAppointment.Title + " at " + pAppointment.TimeStart);
			}
		}

		public static void DeleteNotification(Appointment pAppointment)
		{
			lock (_Notifications)
			{
				_Notifications.Remove(pAppointment.Id ?? string.Empty);
			}
		}
	}
}
