namespace Dementia
{
	/// <summary>
	/// State levels for RxStateList.Add.
	/// </summary>
	public class TimeType
	{
		public const int GAME = 0;
	}
}
