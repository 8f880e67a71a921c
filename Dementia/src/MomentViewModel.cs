/*
 * Holds one titled group of moments and its position, for a MomentView to show.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace Dementia
{
	public class MomentViewModel	
	{

		public MomentView _View;
		public List<Moment> _Item;

		/// <summary>
		/// If pItem is null, no values are stored, so _Title and _Item stay null and _Index and
		/// _Count stay 0.
		/// </summary>
		public MomentViewModel (string pTitle, List<Moment> pItem, int pIndex = -1, int pCount = -1)
		{
			if (pItem != null)
			{
				_Title = pTitle;
				_Item = pItem;
				_Index = pIndex;
				_Count = pCount;
			}
		}

		public string _Title 
		{ 
			get; 
			set; 
		}


		//Used to display information like 1/5 images viewed
		public int _Index 
		{ 
			get; 
			private set; 
		}
		public int _Count 
		{ 
			get; 
			private set; 
		}
		public string Url 
		{ 
			get; 
			private set; 
		}

	}
}
