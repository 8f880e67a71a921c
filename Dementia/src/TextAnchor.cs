/*
 * Nine text anchor points: upper, middle and lower rows, each with left, center and right.
 */
using Xamarin.Forms;

namespace Dementia
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}
}
