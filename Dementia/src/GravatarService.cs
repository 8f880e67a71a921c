using System.Text;

namespace Dementia
{
	public static class GravatarService
	{
		/// <summary>
		/// The Gravatar image URL of an email address: the MD5 of the trimmed, lower-cased address.
		/// </summary>
		public static string CalculateUrl(string pEmail)
		{
			byte[] lHash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes((pEmail ?? string.Empty).Trim().ToLowerInvariant()));
			StringBuilder lUrl = new StringBuilder("https://www.gravatar.com/avatar/");
			foreach (byte lByte in lHash)
			{
				lUrl.Append(lByte.ToString("x2"));
			}
			return lUrl.ToString();
		}
	}
}
