/*
 * Holds one log entry that Newtonsoft.Json maps to the lower-case names given in its attributes,
 * while Id keeps its own property name. The constructor blanks most strings and dates, and Clone
 * copies all eleven properties into a new Userlog.
 */
using System;
using Newtonsoft.Json;

namespace Dementia
{
    public class DementiaLog
    {
		public DementiaLog()
        {
			// OwnerName and Id stay null here, so serialized output carries null for them rather
			// than empty strings.
			AppointmentDate = DateTime.MinValue;
			UserId = string.Empty;
			OwnerId = string.Empty;
            Comments = string.Empty;
            OwnerImage = string.Empty;
			AppointmentId = string.Empty;
			Category = 0;
		}

		public string Id { get; set; }

		[JsonProperty("userId")]
		public string UserId { get; set; }

		[JsonProperty("ownerId")]
		public string OwnerId { get; set; }

		[JsonProperty("ownerName")]
		public string OwnerName { get; set; }

		[JsonProperty("ownerImage")]
		public string OwnerImage { get; set; }

		[JsonProperty("date")]
		public DateTime Date { get; set; }

		[JsonProperty("appointmentId")]
		public string AppointmentId { get; set; }

		[JsonProperty("appointmentDate")]
		public DateTime AppointmentDate { get; set; }

		[JsonProperty("completed")]
		public bool Completed { get; set; }

		[JsonProperty("comments")]
		public string Comments { get; set; }

		[JsonProperty("category")]
		public int Category { get; set; }


        public Userlog Clone()
        {
            return new Userlog { Id = Id, UserId = UserId, OwnerId = OwnerId, OwnerName = OwnerName, OwnerImage = OwnerImage, Date = Date, AppointmentDate = this.AppointmentDate, AppointmentId = AppointmentId, Completed = Completed, Comments = Comments, Category = this.Category };
        }
    }
}
