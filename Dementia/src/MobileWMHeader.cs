/*
 * Header that counts down to EndTime, shows the time left in its title and enables the clock.
 * EndTime defaults to five minutes after construction. Callers can move the deadline later and
 * attach or detach handlers, and every Refresh after EndTime has passed raises OnEndTime with a
 * null sender while any handler is attached.
 */
using System;

using Xamarin.Forms;

namespace Dementia
{
    public class MobileWMHeader : MobileBaseHeader
    {
        public DateTime EndTime = DateTime.MinValue;

        #region Constructors
        public MobileWMHeader()
        {
            EndTime = DateTime.Now.AddMinutes(5);
            EnableClock(true);
        }
      
        public event EventHandler OnEndTime;

        /// <summary>
        /// EndTime only moves later. With EndTime at 10:05, passing 10:03 keeps 10:05, yet the
        /// handler, if given, is still added.
        /// </summary>
        public void SetEndTime(DateTime pEndTime, EventHandler pOnEndTime = null)
        { 
            if(pEndTime > EndTime)
                EndTime = pEndTime;
            if (pOnEndTime != null)
                OnEndTime += pOnEndTime;
        }

        public void DisposeEndTime(EventHandler pOnEndTime = null)
        {
            if( pOnEndTime != null)
                OnEndTime -= pOnEndTime;
        }
        #endregion
        #region Init
        protected override void Refresh()
        {
            if (mVandaagTitle != null)
            {
                // The custom TimeSpan format prints whole minutes and seconds without leading
                // zeros, so 3 min 7 s left shows as 3m:7s.
                mVandaagTitle.Text = Strings.WMTimeRemain + ": " + (EndTime - DateTime.Now).ToString("m\\m\\:s\\s", System.Globalization.CultureInfo.InvariantCulture);
            }
            if (EndTime < DateTime.Now && OnEndTime != null)
            {
                OnEndTime(null, new EventArgs());
            }
        }
        #endregion


    }
}
