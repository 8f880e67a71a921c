/*
 * A JSON-mapped model of one task in a research study: Newtonsoft fills the properties from
 * lowercase keys, and Research resolves the owning study from the local store through WMService on
 * first read. Links to other tasks and questions are held only as id strings.
 */
using System;
using Xamarin.Forms;
using Akavache;
using Newtonsoft.Json;

namespace Dementia
{
    //? Model
    public class WMTask
    {
        /// <summary>
        /// Null until Research is first read; once filled it is never looked up again, so changing
        /// WMResearchId afterwards does not change Research.
        /// </summary>
        WMResearch _Research;
        #region constructor
        public WMTask()
        {
        }
        #endregion

        #region properties
        /// <summary>
        /// Carries no JsonProperty attribute, so it is serialized under its own name, "Id".
        /// </summary>
        public string Id { get; set; }

        [JsonProperty("wmresearchid")]
        public string WMResearchId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }		

        [JsonProperty("parenttaskid")]
        public string ParentTaskId { get; set; }

        [JsonProperty("nexttaskid")]
        public string NextTaskId { get; set; }

        [JsonProperty("minscore")]
        public int MinScore { get; set; }

        [JsonProperty("maxscore")]
        public int MaxScore { get; set; }

        [JsonProperty("duration")]
        public int Duration { get; set; }

        [JsonProperty("weight")]
        public int Weight { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("wmquestionid")]
        public string WMQuestionId { get; set; }

        [JsonProperty("starttype")]
        public string StartType { get; set; }

        /// <summary>
        /// The constructor sets no values, so StartTime and EndTime stay at DateTime.MinValue when
        /// their keys are missing from the JSON.
        /// </summary>
        [JsonProperty("starttime")]
        public DateTime StartTime { get; set; }

        [JsonProperty("endtime")]
        public DateTime EndTime { get; set; }

        [JsonProperty("order")]
        public int Order { get; set; }
        #endregion

        #region provided

        /// <summary>
        /// Same lazy lookup as in WMSubscription: the result is cached on first access and falls
        /// back to WMResearch.Default when no local research matches WMResearchId.
        /// </summary>
        [JsonIgnore]
        public WMResearch Research{
            get{
                if(_Research == null){
                    _Research = WMService.Instance.GetLocalResearch(WMResearchId);
                    if(_Research == null)
                    {
                        _Research = WMResearch.Default;
                    }
                }
                return _Research;
            }
        }
        #endregion


    }
}
