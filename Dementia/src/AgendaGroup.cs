/*
 * Holds the AppointmentViewModel items for one calendar day, with the day stored as given by
 * ModelData.ClearTimeDate so that HeaderCell can label the group.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Dementia.Resources;

namespace Dementia
{
  public class AgendaGroup : List<AppointmentViewModel>
  {
    public DateTime _Today;

    public Color TodayColor { get; private set; }
    public Color TodayTextColor { get; private set; }
    public String Today { get; private set; }
    public String TodayFontFamily { get; private set; }
    public double TodayFontSize { get; private set; }
    public String ShortName { get; private set; }

    public AgendaGroup (DateTime pToday)
    {
      // HeaderCell runs DateTime.Now through the same ClearTimeDate call and then compares with ==
      // and <, so both sides must be cleared the same way.
      _Today = ModelData.ClearTimeDate(pToday);
    }
  }
}
