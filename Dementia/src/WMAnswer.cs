/*
 * Data object for one submitted answer, turned into and read from JSON by Newtonsoft. Each
 * JsonProperty maps a property to its lowercase key. The three JsonIgnore properties at the end
 * are aliases that read and write the underlying properties, so each value is stored once.
 */
using Xamarin.Forms;
using Newtonsoft.Json;

namespace Dementia
{
    public class WMAnswer
    {
        public WMAnswer() { }

        /// <summary>
        /// Has no JsonProperty, so it keeps the default key "Id".
        /// </summary>
        public string Id { get; set; }

        [JsonProperty("wmuserid")] public string WMUserId { get; set; }
        [JsonProperty("userid")] public string UserId { get; set; }
        [JsonProperty("username")] public string Username { get; set; }
        [JsonProperty("duration")] public int Duration { get; set; }
        [JsonProperty("answer")] public string Answer { get; set; }
        [JsonProperty("intanswer")] public int IntAnswer { get; set; }
        [JsonProperty("floatanswer")] public float FloatAnswer { get; set; }
        [JsonProperty("answeriscorrect")] public bool AnswerIsCorrect { get; set; }

        [JsonProperty("wmsubscriptionid")] public string WMSubscriptionId { get; set; }
        [JsonProperty("wmusertaskid")] public string WMUsertaskId { get; set; }
        [JsonProperty("wmquestionid")] public string WMQuestionId { get; set; }
        /// <summary>
        /// The C# name differs from its JSON key, "durationtillsubmit".
        /// </summary>
        [JsonProperty("durationtillsubmit")] public int DurationFromPopup { get; set; }
        [JsonProperty("durationfirstanswer")] public int DurationFirstAnswer { get; set; }
        [JsonProperty("durationlastanswer")] public int DurationLastAnswer { get; set; }

        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("exerciseid")] public string ExerciseId { get; set; }
        /// <summary>
        /// DateTime.Ticks of the moment the answer was sent.
        /// </summary>
        [JsonProperty("timestamp")] public long Timestamp { get; set; }

        // Other names the callers use for the fields above; not sent twice.
        [JsonIgnore] public string UsertaskId { get { return WMUsertaskId; } set { WMUsertaskId = value; } }
        /// <summary>
        /// Setting QuestionId stores the value in WMQuestionId, so it is sent under "wmquestionid".
        /// </summary>
        [JsonIgnore] public string QuestionId { get { return WMQuestionId; } set { WMQuestionId = value; } }
        /// <summary>
        /// Result reads and writes Answer, so its value appears in JSON as "answer".
        /// </summary>
        [JsonIgnore] public string Result { get { return Answer; } set { Answer = value; } }

    }
}
