/*
 * Holds one chat message between two users and maps it to JSON through Newtonsoft.Json, each
 * serialized name matching its property name. Id has no attribute but is still serialized under
 * its own name by default, while the alias properties are ignored so each field appears once in
 * the payload. IsConvo lets callers pick out the messages of one pair of users.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Dementia
{
    public class Chat : INotifyPropertyChanged
    {
        public Chat()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; set; }

        [JsonProperty(PropertyName = "Message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "FromId")]
        public string FromId { get; set; }

        [JsonProperty(PropertyName = "From")]
        public string From { get; set; }

        [JsonProperty(PropertyName = "ToId")]
        public string ToId { get; set; }

        [JsonProperty(PropertyName = "To")]
        public string To { get; set; }

        [JsonProperty(PropertyName = "Sent")]
        public DateTime Sent { get; set; }

        [JsonProperty(PropertyName = "Status")]
        public int Status { get; set; }

        /// <summary>
        /// Soft delete: the row stays on the server and the count queries leave it out.
        /// </summary>
        [JsonProperty(PropertyName = "Deleted")]
        public bool Deleted { get; set; }

        // Other names the callers use for the fields above; not sent.
        [JsonIgnore] public string FromStr { get { return From; } set { From = value; } }
        [JsonIgnore] public string ToStr { get { return To; } set { To = value; } }
        [JsonIgnore] public string MessageStr { get { return Message; } set { Message = value; } }
        /// <summary>
        /// These three lower-case aliases have getters only, so unlike the Str aliases they cannot
        /// be assigned.
        /// </summary>
        [JsonIgnore] public string from { get { return From; } }
        [JsonIgnore] public string text { get { return Message; } }
        [JsonIgnore] public string to_id { get { return ToId; } }

        /// <summary>
        /// The match ignores direction: a message with FromId "7" and ToId "9" returns true for
        /// both ("7","9") and ("9","7"), and string == compares ordinally and case-sensitively.
        /// </summary>
        public bool IsConvo(string pId1Str, string pId2Str)
        {
            if (FromId == pId1Str && ToId == pId2Str) return true;
            if (ToId == pId1Str && FromId == pId2Str) return true;

            return false;
        }
    }

}
