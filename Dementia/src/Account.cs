namespace Dementia
{
	using System;
	using Newtonsoft.Json;

	/// <summary>
	/// A login of the Account table; UserId points to the User row of its owner.
	/// </summary>
	public class Account
	{
		public string Id { get; set; }

		[JsonProperty("username")]
		public string Username { get; set; }

		[JsonProperty("email")]
		public string Email { get; set; }

		[JsonProperty("password")]
		public string Password { get; set; }

		[JsonProperty("userId")]
		public string UserId { get; set; }

		[JsonProperty("hasSubscription")]
		public bool HasSubscription { get; set; }

		/// <summary>
		/// Filled by the server; left out of an insert while it is null.
		/// </summary>
		[JsonProperty("__createdAt", NullValueHandling = NullValueHandling.Ignore)]
		public string CreatedAt { get; set; }

		public Account()
		{
		}
	}
}
