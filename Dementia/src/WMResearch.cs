/*
 * Data model for a research item, mapped to and from JSON by Newtonsoft.Json through the lowercase
 * names in each JsonProperty attribute. Id has no attribute, so it keeps its own name.
 */
using System;
using Xamarin.Forms;
using Akavache;
using Newtonsoft.Json;

namespace Dementia
{
    //? Model
    public class WMResearch
    {
        #region constructor
        public WMResearch()
        {
        }
        #endregion

        #region properties
        public string Id { get; set; }

        [JsonProperty("__createdAt")]
        public DateTime __CreatedAt	{ get; set; } 

        [JsonProperty("title")]
        public string Title			{ get; set; }

        [JsonProperty("description")]
        public string Description	{ get; set; }

        [JsonProperty("datestart")]
        public DateTime DateStart	{ get; set; }

        [JsonProperty("dateend")]
        public DateTime DateEnd		{ get; set; } 

        [JsonProperty("url")]
        public string Url			{ get; set; } 

        [JsonProperty("durationstart")]
        public int DurationStart	{ get; set; }

        [JsonProperty("duration")]
        public int Duration			{ get; set; }

        [JsonProperty("type")]
        public string Type	{ get; set; } 

        [JsonProperty("nextmodule")]
        public string NextModule	{ get; set; }

        [JsonProperty("published")]
        public bool Published	{ get; set; } 

        [JsonProperty("starttime")]
        public DateTime StartTime	{ get; set; }

        [JsonProperty("endtime")]
        public DateTime EndTime		{ get; set; }

        /// <summary>
        /// Single shared fallback, used by WMSubscription.Research when no local research matches
        /// its WMResearchId. Because it is one static object, any change to it is seen by every
        /// subscription using it. It is unpublished, with DateStart and DateEnd at
        /// DateTime.MinValue and Duration left at 0.
        /// </summary>
        public static WMResearch Default = new WMResearch(){Title="Research not available in adhoc/appstore build", Description=string.Empty, Published=false, DateStart=DateTime.MinValue, DateEnd=DateTime.MinValue};
        #endregion
    }
}
