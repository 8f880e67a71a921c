/*
 * Holds one log entry for an appointment: its date, the date it was confirmed, and three alarm
 * dates, each with its own confirmation date. Newtonsoft attributes set the JSON names. The
 * constructor gives every field except Id an empty string or DateTime.MinValue, which IsConfirmed
 * treats as "not set". Clone copies all eleven properties into a new instance.
 */
using System;
using Newtonsoft.Json;

namespace Dementia
{
    public class Appointmentlog
    {

        /// <summary>
        /// Id is left null here while the other strings start empty; the MinValue dates are the
        /// unset marker that IsConfirmed compares against.
        /// </summary>
        public Appointmentlog()
        {
            UserId = String.Empty;
            AppointmentId = String.Empty;
            Date = DateTime.MinValue;

            DateConfirm = DateTime.MinValue;

            Alarm1Date = DateTime.MinValue;
            Alarm1DateConfirm = DateTime.MinValue;

            Alarm2Date = DateTime.MinValue;
            Alarm2DateConfirm = DateTime.MinValue;

            Alarm3Date = DateTime.MinValue;
            Alarm3DateConfirm = DateTime.MinValue;
        }

        /// <summary>
        /// Id has no JsonProperty attribute, so Newtonsoft serializes it under the property name
        /// itself.
        /// </summary>
        public string Id { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("appointmentId")]
        public string AppointmentId { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("dateconfirm")]
        public DateTime DateConfirm { get; set; }

        [JsonProperty("alarm1date")]
        public DateTime Alarm1Date { get; set; }

        [JsonProperty("alarm2date")]
        public DateTime Alarm2Date { get; set; }

        [JsonProperty("alarm3date")]
        public DateTime Alarm3Date { get; set; }

        [JsonProperty("alarm1dateconfirm")]
        public DateTime Alarm1DateConfirm { get; set; }

        [JsonProperty("alarm2dateconfirm")]
        public DateTime Alarm2DateConfirm { get; set; }

        [JsonProperty("alarm3dateconfirm")]
        public DateTime Alarm3DateConfirm { get; set; }

        public bool IsConfirmed
        {
            get {
                // Each confirmation date and DateTime.MinValue go through the same
                // ModelData.ClearTimeDate call before comparing. Any one later date makes the
                // entry confirmed; for example, only Alarm2DateConfirm set makes lB2 and the
                // result true.
                bool lB0 = ModelData.ClearTimeDate(DateConfirm) > ModelData.ClearTimeDate(DateTime.MinValue );
                bool lB1 = ModelData.ClearTimeDate(Alarm1DateConfirm) > ModelData.ClearTimeDate(DateTime.MinValue);
                bool lB2 = ModelData.ClearTimeDate(Alarm2DateConfirm) > ModelData.ClearTimeDate(DateTime.MinValue);
                bool lB3 = ModelData.ClearTimeDate(Alarm3DateConfirm) > ModelData.ClearTimeDate(DateTime.MinValue);

                return lB0 || lB1 || lB2 || lB3;
            }
        }

        public Appointmentlog Clone()
        {
            // The dates are value types and the strings are immutable, so assigning new values on
            // the clone leaves this instance unchanged.
            return new Appointmentlog()
            {
                Id = this.Id,
                UserId = this.UserId,
                AppointmentId = this.AppointmentId,
                Date = this.Date,

                DateConfirm = this.DateConfirm,

                Alarm1Date = this.Alarm1Date,
                Alarm1DateConfirm = this.Alarm1DateConfirm,

                Alarm2Date = this.Alarm2Date,
                Alarm2DateConfirm = this.Alarm2DateConfirm,

                Alarm3Date = this.Alarm3Date,
                Alarm3DateConfirm = this.Alarm3DateConfirm,
            };
        }


    }

}
