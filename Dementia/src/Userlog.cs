/*
 * Holds one user log entry as a data object, mapped to camel-case JSON names through Newtonsoft
 * attributes; Id has no attribute and keeps its property name.
 */
namespace Dementia
{
	using System;
	using Newtonsoft.Json;

	// -------------------------------------------------------------------------------------------------
	//
	// -------------------------------------------------------------------------------------------------
	public class Userlog
	{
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

		public Userlog()
		{
			// Strings start empty rather than null, except Id and OwnerName, which stay null;
			// AppointmentDate is set to DateTime.MinValue, the same value Date has by default.
			AppointmentDate   = DateTime.MinValue;

			UserId            = String.Empty;
			OwnerId           = String.Empty;
			Comments          = String.Empty;
			OwnerImage        = String.Empty;
			AppointmentId     = String.Empty;
			Category          = 0; 
		}

		public Userlog Clone()
		{
			// Copies every property into a new instance; the strings are immutable and the rest
			// are value types, so changing the clone never changes the original.
			return new Userlog
			{
				Id              = Id,
				UserId          = UserId,
				OwnerId         = OwnerId,
				OwnerName       = OwnerName,
				OwnerImage      = OwnerImage,
				Date            = Date,
				AppointmentDate = AppointmentDate,
				AppointmentId   = AppointmentId,
				Completed       = Completed,
				Comments        = Comments,
				Category        = Category,
			};
		}
	}
}
