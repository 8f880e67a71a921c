/*
 * JSON data object for a question, with four answer slots, an optional image, and a flag marking
 * questionnaire items. The "type" key maps to QType, and Id keeps its default key.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace Dementia
{
    public class WMQuestion
    {
        public WMQuestion() { }

        public string Id { get; set; }

        [JsonProperty("question")] public string Question { get; set; }
        [JsonProperty("answer")] public string Answer { get; set; }
        [JsonProperty("type")] public string QType { get; set; }
        [JsonProperty("image")] public string Image { get; set; }
        [JsonProperty("answer1")] public string Answer1 { get; set; }
        [JsonProperty("answer2")] public string Answer2 { get; set; }
        [JsonProperty("answer3")] public string Answer3 { get; set; }
        [JsonProperty("answer4")] public string Answer4 { get; set; }

        [JsonProperty("isquestionaire")] public bool IsQuestionaire { get; set; }
    }
}
