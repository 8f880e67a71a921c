using System;
using Xamarin.Forms;
using Akavache;
using Newtonsoft.Json;

namespace Dementia
{
    //? Model
    public class WMSubscription
    {
        WMResearch _Research;
        #region constructor
        public WMSubscription()
        {
            CompletionDate = DateTime.MinValue;
        }
        #endregion

        #region properties
        public string Id { get; set; }

        [JsonProperty("wmuserid")]
        public string WMUserId { get; set; }

        [JsonProperty("wmresearchid")]
        public string WMResearchId { get; set; }

        [JsonProperty("createdate")]
        public DateTime CreateDate { get; set; }

        [JsonProperty("acceptdate")]
        public DateTime AcceptDate { get; set; }

        [JsonProperty("participating")]
        public bool Participating { get; set; }

        [JsonProperty("asklater")]
        public bool AskLater { get; set; }

        [JsonProperty("starttime")]
        public DateTime StartTime { get; set; }

        [JsonProperty("endtime")]
        public DateTime EndTime { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("completiondate")]
        public DateTime CompletionDate { get; set; }

        [JsonProperty("completed")]
        public bool Completed { get; set; }
        #endregion

        #region provided
        [JsonIgnore]
        public bool Cancelled {
            // Any non-empty State, including "missed" or "excluded", reads as cancelled; an empty
            // or null State does not.
            get { return !string.IsNullOrEmpty(State); }
            // Setting false leaves State unchanged, so these flags can only be raised, never
            // cleared, through the setters.
            set { if(value){ State = "canceled";} }
        }

        [JsonIgnore]
        public bool Missed {
            get { return State == "missed"; }
            set { if(value){ State = "missed"; } }
        }

        [JsonIgnore]
        public bool Excluded {
            get { return State == "excluded"; }
            set { if(value){ State = "excluded"; } }
        }
        [JsonIgnore]
        public WMResearch Research{
            get{
                if(_Research == null){
                    // Cached after the first lookup; if the local store is filled later, this
                    // instance keeps whatever was found first, including the Default.
                    _Research = WMService.Instance.GetLocalResearch(WMResearchId);
                    if(_Research == null)
                    {
                        _Research = WMResearch.Default;
                    }
                }
                return _Research;
            }
        }
        [JsonIgnore]
        public string Title{
            get{
                return Research.Title;
            }
        }
        #endregion

        #region functions
        /// <summary>
        /// Gets the actual start date of the period.
        /// If the recruitement date (createdate) is later then the accept date,
        /// the actual date will be set to the create date, otherwise, it will set to the accept date
        /// </summary>
        /// <returns>The start.</returns>
        public DateTime GetRealStartDate(){
            // Research is never null here because the getter falls back to Default. A negative
            // Duration means a fixed period for everyone, so the study's own start date is used.
            if(Research != null && Research.Duration < 0){
                return Research.DateStart;
            }
            // The later of recruitment and acceptance, e.g. created on the 3rd and accepted on the
            // 1st gives the 3rd.
            return AcceptDate < CreateDate ? CreateDate : AcceptDate;
        }
        /// <summary>
        /// Gets the actual end date of the period.
        /// If the recruitement date (createdate) is later then the accept date,
        /// the actual date will be set to the create date, otherwise, it will set to the accept date
        /// When calculating the end-date, the Research has the added duration of the period 
        /// </summary>
        /// <returns>The end.</returns>
        public DateTime GetRealEndDate(){
            // This local is assigned but not read; the return below uses Research.Duration
            // directly.
            double duration = 0.0;

            if(Research != null){
                if(Research.Duration < 0){
                    return Research.DateEnd;
                }
                duration = (double)Research.Duration;
            }

            // The end is the real start plus Duration seconds, e.g. acceptance at 09:00 with
            // Duration 3600 gives 10:00. With the Default research, Duration is 0, so the end
            // equals the start.
            return AcceptDate < CreateDate ? 
                CreateDate.AddSeconds((double)Research.Duration) : AcceptDate.AddSeconds((double)Research.Duration);
        }
        #endregion

    }
}
