/*
 * Wraps one log item for data binding and reports whether it is today, a future day, or has a user
 * log. With no item, the day checks compare the stored start date with now, both passed through
 * ModelData.ClearTimeDate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform;

namespace Dementia
{
	public class LogbookViewModel : INotifyPropertyChanged
	{
		public MijnLogItem _Item;
		public List<MijnLogItem> _ParentList;
		public DateTime _StartDate;

		public LogbookViewModel(MijnLogItem pItem, List<MijnLogItem> pList)
		{
			_ParentList = pList;
			// With a null pItem, _Item stays null and _StartDate keeps its default value.
			if (pItem != null)
			{
				_StartDate = pItem.StartDate;
				_Item = pItem;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the handler first keeps it from going null between the check and the call.
			var changed = PropertyChanged;
			if (changed != null)
			{
				changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public bool IsToday
		{
			get
			{
				return (_Item != null ? _Item.IsToday : ModelData.ClearTimeDate(_StartDate) == ModelData.ClearTimeDate(DateTime.Now));
			}
		}

		public bool IsFutureDay
		{
			get
			{
				return (_Item != null ? _Item.IsFutureDay : ModelData.ClearTimeDate(_StartDate) > ModelData.ClearTimeDate(DateTime.Now));
			}
		}


		public bool IsUserlog
		{
			get
			{
				// No item means no user log.
				return (_Item != null ? _Item.Userlog != null : false);
			}
		}


		public MijnLogItem MijnLogItem
		{
			get { return _Item; }
			set
			{
				// The day and user-log properties read this field, so they follow the new item on
				// their next read.
				_Item = value;
				OnPropertyChanged("MijnLogItem");
			}
		}
	}
}
