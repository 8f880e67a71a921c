// Stand-in for XLabs.EventArgs<T> (XLabs): event arguments carrying one value.
namespace XLabs
{
	public class EventArgs<T> : System.EventArgs
	{
		public EventArgs(T pValue)
		{
			Value = pValue;
		}

		public T Value { get; private set; }
	}
}
