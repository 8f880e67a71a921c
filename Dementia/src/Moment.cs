namespace Dementia
{
	using System;
	using Newtonsoft.Json;

	/// <summary>
	/// A photo (with optional sound and thumbnail) shared in a patient's album.
	/// </summary>
	public class Moment
	{
		public string Id { get; set; }

		/// <summary>
		/// An int, as the album query compares it with the owner's id converted to int.
		/// </summary>
		[JsonProperty("userId")]
		public int UserId { get; set; }

		[JsonProperty("title")]
		public string Title { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonProperty("timeSent")]
		public DateTime TimeSent { get; set; }

		/// <summary>
		/// A file time, read with DateTime.FromFileTime.
		/// </summary>
		[JsonProperty("displayTime")]
		public long DisplayTime { get; set; }

		[JsonProperty("momentUrl")]
		public string MomentUrl { get; set; }

		[JsonProperty("filename")]
		public string Filename { get; set; }

		[JsonProperty("image")]
		public string Image { get; set; }

		[JsonProperty("audio")]
		public string Audio { get; set; }

		[JsonProperty("thumb")]
		public string Thumb { get; set; }

		[JsonProperty("senderName")]
		public string SenderName { get; set; }

		[JsonProperty("momentType")]
		public string MomentType { get; set; }

		public Moment()
		{
		}
	}
}
