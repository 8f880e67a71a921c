using System;
using Acr.UserDialogs;

namespace Dementia
{
	/// <summary>
	/// The app's dialogs, shown through UserDialogs.
	/// </summary>
	public static class DialogService
	{
		public static void ShowLoading(string pTitle = null)
		{
			UserDialogs.Instance.ShowLoading(pTitle);
		}

		public static void HideLoading()
		{
			UserDialogs.Instance.HideLoading();
		}

		public static void Alert(string pTitle, string pMessage)
		{
			UserDialogs.Instance.Alert(pMessage, pTitle);
		}

		public static void ShowError(string pMessage)
		{
			UserDialogs.Instance.ShowError(pMessage);
		}

		public static void ShowErrorWithTimeOut(string pMessage, int pTimeoutMillis)
		{
			UserDialogs.Instance.ShowError(pMessage, pTimeoutMillis);
		}

		public static void ShowSuccess(string pMessage)
		{
			UserDialogs.Instance.ShowSuccess(pMessage);
		}

		/// <summary>
		/// Asks the question and hands the answer (true = OK) to pOnAnswer.
		/// </summary>
		public static async void Confirm(string pTitle, string pMessage, Action<bool> pOnAnswer)
		{
			bool lAnswer = await UserDialogs.Instance.ConfirmAsync(pMessage, pTitle);
			pOnAnswer(lAnswer);
		}
	}
}
