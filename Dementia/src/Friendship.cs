namespace Dementia
{
	using Newtonsoft.Json;

	/// <summary>
	/// A coupling between two users, each named by User.UniqueId.
	/// </summary>
	public class Friendship
	{
		public string Id { get; set; }

		[JsonProperty("user1Id")]
		public string User1Id { get; set; }

		[JsonProperty("user2Id")]
		public string User2Id { get; set; }
	}
}
