namespace Dementia
{
	/// <summary>
	/// Base of MD5CryptoServiceProvider: the MD5 hash of the platform.
	/// </summary>
	public abstract class MD5
	{
		public byte[] ComputeHash(byte[] pBuffer)
		{
			return System.Security.Cryptography.MD5.HashData(pBuffer);
		}
	}
}
