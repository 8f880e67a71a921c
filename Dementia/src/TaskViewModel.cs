/*
 * Wraps one user task for display, exposing text and colors that UpdateTimeLeft recomputes from
 * the task's end time and completion state. Each setter raises PropertyChanged so bound views
 * refresh. UpdateTimeLeft can be called again and again; it returns true only on the call that
 * marks an overdue task as failed.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using XLabs.Platform.Services;
using System.ComponentModel;
using Xamarin.Forms;

namespace Dementia
{
	public class TaskViewModel :  INotifyPropertyChanged
	{
		private string _TimeLeft;
		private Color _TimeLeftColor;
		private Color _RowColor;
		private Color _TimeCompleteColor;

		public TaskViewModel(WMUserTask pTask) {
			UserTask = pTask;
			RowColor = RxColors.TABLE_ROW0_COLOR;
			UpdateTimeLeft ();
		}
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null) 
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public string TimeLeft
		{
			get { return _TimeLeft; }

			set
			{
				_TimeLeft = value;
				OnPropertyChanged("TimeLeft");
			}
		}

		public Color TimeLeftColor
		{
			get { return _TimeLeftColor; }

			set
			{
				_TimeLeftColor = value;
				OnPropertyChanged("TimeLeftColor");
			}
		}
		
		public Color TimeCompleteColor
		{
			get { return _TimeCompleteColor; }

			set
			{
				_TimeCompleteColor = value;
				OnPropertyChanged("TimeCompleteColor");
			}
		}
		
		public Color RowColor
		{
			get { return _RowColor; }

			set
			{
				_RowColor = value;
				OnPropertyChanged("RowColor");
			}
		}
		
		public WMUserTask UserTask { get; set;}
		/// <summary>
		/// Does nothing and returns false unless the task, its inner task and TimeLeft are set and
		/// there is internet.
		/// </summary>
		public bool UpdateTimeLeft()
		{
			if (UserTask != null && UserTask.Task != null && TimeLeft != null && ModelSettings.HasInternet) {
				if (!UserTask.Completed && !UserTask.IsCompleted) {
					DateTime endTime = DateTime.Now;
					endTime = UserTask.GetRealEndTime ();
					if (endTime < DateTime.Now) {
						// The string check keeps a task from failing twice.
						if (TimeLeft != Strings.WMFailed) {
							TimeLeft =  Strings.WMFailed;
							TimeLeftColor = RxColors.HEADER_TEXT_COLOR;
							TimeCompleteColor = RxColors.WARNING_LEVEL1;
							// Completing with DateTime.MinValue records a failure, so later calls
							// take the completed branch and show WMMissed.
							UserTask.SetCompleted (true,DateTime.MinValue);
							// The save and error dialog run later on the main thread; the method
							// returns true before they finish.
							Device.BeginInvokeOnMainThread (async () => {
								
								await WMService.Instance.UpdateUserTask (UserTask); 
								DialogService.ShowError(Strings.TaskMissed);
							});
							return true;
						}
					} else {
						TimeSpan diffResult = endTime - DateTime.Now;
						TimeLeft = RxUtils.TimeLeftToString (endTime);
						// With an hour or more left, the color stays as it is.
						if (diffResult.TotalHours >= 1 || diffResult.TotalDays >= 1) {
						} else {
							// Under an hour, Minutes is the whole minutes left: 90 seconds gives
							// 1, so WARNING_LEVEL2; 2 minutes 30 seconds gives LEVEL3; 3 minutes
							// or more keeps the color.
							if (diffResult.Minutes < 1) {
								if (TimeLeftColor != RxColors.WARNING_LEVEL1) {
									TimeLeftColor = RxColors.WARNING_LEVEL1;
								}
							} else if (diffResult.Minutes < 2) {
								if (TimeLeftColor != RxColors.WARNING_LEVEL2) {
									TimeLeftColor = RxColors.WARNING_LEVEL2;	
								}
							} else if (diffResult.Minutes < 3) {
								if (TimeLeftColor != RxColors.WARNING_LEVEL3) {
									TimeLeftColor = RxColors.WARNING_LEVEL3;
								}		
							}
						}
					}
				} else {
					// A date this early stands for the MinValue written on failure.
					if (UserTask.CompletionDate < DateTime.MinValue.AddYears (1)) {
						if (TimeLeft != Strings.WMMissed) {
							TimeLeft = Strings.WMMissed;
							TimeLeftColor = RxColors.HEADER_TEXT_COLOR;
							TimeCompleteColor = RxColors.WARNING_LEVEL1;
						}
					} else if (TimeLeft != Strings.WMCompleted) {
						TimeLeft = Strings.WMCompleted;
						TimeLeftColor = RxColors.HEADER_TEXT_COLOR;
						TimeCompleteColor = RxColors.MOBILE_TAB_COLOR;
					}
				}
			}
			return false;
		}
	}
}
