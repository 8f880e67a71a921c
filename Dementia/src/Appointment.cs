/*
 * Holds an appointment that Newtonsoft.Json maps to lowercase JSON names, and turns repeat
 * settings into concrete dated instances. Clone copies the content fields onto a chosen day and
 * numbers each copy from a counter kept on the source object. NextRepeatDate, CalcEndRepeatDate
 * and CalcRepeatCount convert between a repeat type, a number of steps and a date. InstanceID and
 * MaxInstanceID are not serialized, so an appointment read back from JSON starts both at zero.
 */
using Newtonsoft.Json;
using System;

namespace Dementia {
    public class Appointment {
        /// <summary>
        /// Set by Clone from the source's MaxInstanceID; the first copy gets 1, the next 2, and so
        /// on.
        /// </summary>
        [JsonIgnore]
        public int InstanceID;
        /// <summary>
        /// Counter on the source appointment, raised by each Clone call.
        /// </summary>
        [JsonIgnore]
        public int MaxInstanceID;

        /// <summary>
        /// An empty TemplateId marks this appointment as a root, so Clone uses its Id as the
        /// template. The default end is one hour after the start and the default expiry is one day
        /// after.
        /// </summary>
        public Appointment() {
            TemplateId = string.Empty;
            TimeStart = DateTime.Now;
            TimeEnd = DateTime.Now.AddHours(1);
            ExpireDate = DateTime.Now.AddDays(1);
        }

        /// <summary>
        /// With no JsonProperty, Newtonsoft serializes this under the name "Id".
        /// </summary>
        public string Id { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }
        
        [JsonProperty(PropertyName = "ownerId")]
        public string OwnerId { get; set; }
       
        [JsonProperty(PropertyName = "type")]
        public int Type { get; set; }
        
        [JsonProperty(PropertyName = "imageurl")]
        public string ImageUrl { get; set; }
        
        [JsonProperty(PropertyName = "musicurl")]
        public string MusicUrl { get; set; }
        
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }
        
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "timestart")]
        public DateTime TimeStart { get; set; }
       
        [JsonProperty(PropertyName = "timeend")]
        public DateTime TimeEnd { get; set; }

        [JsonProperty(PropertyName = "expiredate")]
        public DateTime ExpireDate { get; set; }
        
        [JsonProperty(PropertyName = "repeattype")]
        public int RepeatType { get; set; }
        
        [JsonProperty(PropertyName = "repeatcount")]
        public int RepeatCount { get; set; }
       
        [JsonProperty(PropertyName = "prealarmtime")]
        public int PreAlarmTime { get; set; }
        
        [JsonProperty(PropertyName = "prealarmtime2")]
        public int PreAlarmTime2 { get; set; }

        [JsonProperty(PropertyName = "prealarmtime3")]
        public int PreAlarmTime3 { get; set; }

        [JsonProperty(PropertyName = "fullday")]
        public bool FullDay { get; set; }
        
        [JsonProperty(PropertyName = "confirmationrequired")]
        public bool ConfirmationRequired { get; set; }

        [JsonProperty(PropertyName = "history")]
        public string History { get; set; }

        /// <summary>
        /// Clone passes an existing TemplateId on unchanged, so copies of copies still point to the
        /// first root.
        /// </summary>
        [JsonProperty(PropertyName = "templateId")]
        public string TemplateId { get; set; }
        
        [JsonProperty(PropertyName = "alarmenabled")]
        public bool AlarmEnabled { get; set; }

        /// <summary>
        /// Stamped ("y-M-d H:m:s #n") on a series each time an instance is split off it.
        /// </summary>
        [JsonProperty(PropertyName = "createprevrepeat")]
        public string CreatePrevRepeatString { get; set; }

        /// <summary>
        /// Places the start and end times of day on pDate's date and drops the seconds. If the end
        /// time of day is not after the start time, the end moves to the next day. For example,
        /// start 22:30 and end 01:00 give an end of 01:00 on the day after pDate; equal times give
        /// a full day. OwnerId comes from the current account user, not from this object. Id,
        /// InstanceID's source counter and CreatePrevRepeatString are not copied.
        /// </summary>
        public Appointment Clone(DateTime pDate) {
            // The counter is raised before the copy is built, so numbering starts at 1.
            MaxInstanceID++;
            bool tnext = TimeEnd.TimeOfDay <= TimeStart.TimeOfDay;
            var ap = new Appointment() {
                UserId = UserId,
                OwnerId = AccountService.Instance.User.Id,
                Type = Type,
                ImageUrl = ImageUrl,
                MusicUrl = MusicUrl,
                Title = Title,
                Description = Description,
                TimeStart = new DateTime(pDate.Year, pDate.Month, pDate.Day, TimeStart.Hour, TimeStart.Minute, 0),
                TimeEnd = new DateTime(pDate.Year, pDate.Month, pDate.Day, TimeEnd.Hour, TimeEnd.Minute, 0).AddDays(tnext ? 1 : 0),
                ExpireDate = ExpireDate,
                RepeatType = RepeatType,
                RepeatCount = RepeatCount,
                AlarmEnabled = AlarmEnabled,
                PreAlarmTime = PreAlarmTime,
                PreAlarmTime2 = PreAlarmTime2,
                PreAlarmTime3 = PreAlarmTime3,
                FullDay = FullDay,
                ConfirmationRequired = ConfirmationRequired,
                History = History,
                TemplateId = string.IsNullOrEmpty(TemplateId) ? Id : TemplateId,
                InstanceID = MaxInstanceID
            };
            return ap;
        }

        /// <summary>
        /// Compares content and schedule fields only; Id, TemplateId, History and
        /// CreatePrevRepeatString are ignored. pAppointment must be non-null, because its members
        /// are read directly.
        /// </summary>
        public bool Equals(Appointment pAppointment) {
            return (UserId == pAppointment.UserId) &&
                    (OwnerId == pAppointment.OwnerId) &&
                    (Type == pAppointment.Type) &&
                    (ImageUrl == pAppointment.ImageUrl) &&
                    (MusicUrl == pAppointment.MusicUrl) &&
                    (Title == pAppointment.Title) &&
                    (Description == pAppointment.Description) &&
                    (TimeStart == pAppointment.TimeStart) &&
                    (TimeEnd == pAppointment.TimeEnd) &&
                    (ExpireDate == pAppointment.ExpireDate) &&
                    (RepeatType == pAppointment.RepeatType) &&
                    (RepeatCount == pAppointment.RepeatCount) &&
                    (AlarmEnabled == pAppointment.AlarmEnabled) &&
                    (PreAlarmTime == pAppointment.PreAlarmTime) &&
                    (PreAlarmTime2 == pAppointment.PreAlarmTime2) &&
                    (PreAlarmTime3 == pAppointment.PreAlarmTime3) &&
                    (FullDay == pAppointment.FullDay) &&
                    (ConfirmationRequired == pAppointment.ConfirmationRequired);
        }

        /// <summary>
        /// Returns the date pCount steps after the day given by ModelData.ClearTimeDate(TimeStart).
        /// For example, Wekelijks_herhalen with pCount 3 adds 21 days. AddMonths clamps the day, so
        /// the 31st plus one month lands on the last day of a shorter month. Any other type returns
        /// no step.
        /// </summary>
        public DateTime NextRepeatDate(int pCount = 1) {
            switch ((TRepeatType)RepeatType) {
                case TRepeatType.Dagelijks_herhalen:
                    return ModelData.ClearTimeDate(TimeStart).AddDays(pCount);
                case TRepeatType.Wekelijks_herhalen:
                    return ModelData.ClearTimeDate(TimeStart).AddDays(pCount*7);
                case TRepeatType.Twee_wekelijks_herhalen:
                    return ModelData.ClearTimeDate(TimeStart).AddDays(pCount * 14);
                case TRepeatType.Maandelijks_herhalen:
                    return ModelData.ClearTimeDate(TimeStart).AddMonths(pCount);
                case TRepeatType.Jaarlijks_herhalen:
                    return ModelData.ClearTimeDate(TimeStart).AddYears(pCount);
                default:
                    return ModelData.ClearTimeDate(TimeStart);
            }
        }

        /// <summary>
        /// Moves pDate forward by pCount steps of pRepeat and keeps pDate's time of day.
        /// Alleen_deze_datum and unlisted types return pDate unchanged.
        /// </summary>
        public static DateTime CalcEndRepeatDate(DateTime pDate, TRepeatType pRepeat, int pCount) {
            switch (pRepeat) {
                case TRepeatType.Alleen_deze_datum:
                    return pDate;
                case TRepeatType.Dagelijks_herhalen:
                    return pDate.AddDays(pCount);
                case TRepeatType.Wekelijks_herhalen:
                    return pDate.AddDays(pCount * 7);
                case TRepeatType.Twee_wekelijks_herhalen:
                    return pDate.AddDays(pCount * 14);
                case TRepeatType.Maandelijks_herhalen:
                    return pDate.AddMonths(pCount);
                case TRepeatType.Jaarlijks_herhalen:
                    return pDate.AddYears(pCount);
            }
            return pDate;
        }

        /// <summary>
        /// Counts whole steps between the two dates. Day-based types truncate toward zero; for
        /// example, 20 days with Wekelijks_herhalen gives 20 / 7 = 2.86, which becomes 2. The month
        /// and year cases compare only calendar fields, so going from the 31st to the 1st of the
        /// next month counts as 1 month. If pEndDate is before pDate, the result is negative.
        /// </summary>
        public static int CalcRepeatCount(DateTime pDate, DateTime pEndDate, TRepeatType pRepeat) {
            switch (pRepeat) {
                case TRepeatType.Dagelijks_herhalen:
                    return (int)(pEndDate - pDate).TotalDays;
                case TRepeatType.Wekelijks_herhalen:
                    return (int)((pEndDate - pDate).TotalDays / 7);
                case TRepeatType.Twee_wekelijks_herhalen:
                    return (int)((pEndDate - pDate).TotalDays / 14);
                case TRepeatType.Maandelijks_herhalen:
                    return ((pEndDate.Year - pDate.Year) * 12) + (pEndDate.Month - pDate.Month);
                case TRepeatType.Jaarlijks_herhalen:
                    return pEndDate.Year - pDate.Year;
            }
            // Alleen_deze_datum and unlisted types fall back to counting whole days.
            return (int)(pEndDate - pDate).TotalDays;
        }
    }
}
