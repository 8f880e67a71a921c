/*
 * Keeps a countdown in the header. The constructor sets the end five minutes from now, and
 * SetEndTime can only move it later while subscribing callers to OnEndTime. Refresh writes the
 * time left into the title and raises OnEndTime once the end has passed.
 */
using System;
using Xamarin.Forms;



namespace Dementia
{
    public class WMHeader : BaseHeader
    {
        public DateTime EndTime = DateTime.MinValue;
        public DateTime StartTime = DateTime.Now;

        public event EventHandler OnEndTime;

        public WMHeader()
        {
            StartTime = DateTime.Now;
            EndTime = DateTime.Now.AddMinutes( 5 );
        }

        public void SetEndTime( DateTime pEndTime, EventHandler pOnEndTime = null)
        {
            // Earlier times are ignored. If the header is created at 10:00, the end is 10:05, so
            // 10:03 is ignored and 10:20 extends it.
            if ( pEndTime > EndTime )
            {
                EndTime = pEndTime;

            }

            if (pOnEndTime != null)
            {
                OnEndTime += pOnEndTime;
            }
        }

        public void DisposeEndTime(EventHandler pOnEndTime = null)
        {
            if (pOnEndTime != null)
            {
                OnEndTime -= pOnEndTime;
            }
        }

        protected override void Refresh()
        {

            if (mVandaagTitle != null)
            {
                mVandaagTitle.Text = Strings.WMTimeRemain + ": " + RxUtils.TimeLeftToString( EndTime );
            }

            // The event fires on every Refresh while either condition holds, with a null sender,
            // so handlers can run repeatedly.
            if (EndTime < DateTime.Now || (DateTime.Now - StartTime).Minutes > 15 )
            {
                if ( OnEndTime != null)
                {
                    OnEndTime( null, new EventArgs() );
                }
            }
        }
    }
}
