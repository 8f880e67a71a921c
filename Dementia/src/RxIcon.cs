namespace Dementia
{
	/// <summary>
	/// Image file names of shared icons.
	/// </summary>
	public class RxIcon
	{
		public const string i_cancel = "icCancel.png";
	}
}
