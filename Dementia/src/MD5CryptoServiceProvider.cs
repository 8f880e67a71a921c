/*
 * Declares an MD5 subclass whose only member is a public parameterless constructor.
 */
namespace Dementia
{
	public class MD5CryptoServiceProvider: MD5
	{

		public MD5CryptoServiceProvider () {
		}

	}
}
