namespace Dementia
{
	/// <summary>
	/// An HTMLPageController given the URL first and the cache name second.
	/// </summary>
	public class MediaHtmlController : HTMLPageController
	{
		public MediaHtmlController(string pURLStr, string pLabelStr) : base(pLabelStr, pURLStr)
		{
		}
	}
}
