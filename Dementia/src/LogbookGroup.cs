/*
 * Groups logbook rows under one day: a list of LogbookViewModel items whose _Today date is
 * normalized through ModelData.ClearTimeDate. LogHeaderCell compares that date with the current
 * day when drawing the header.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Dementia
{
    public class LogbookGroup : List<LogbookViewModel>
    {
        public LogbookGroup(DateTime pToday)
        {
            this._Today = ModelData.ClearTimeDate(pToday);
        }

        public Color TodayColor { get; private set; }
        public Color TodayTextColor { get; private set; }
        public string Today { get; private set; }
        public string TodayFontFamily { get; private set; }
        public double TodayFontSize { get; private set; }
        public string ShortName { get; private set; }

        public DateTime _Today;
    }
}
