/*
 * Region subtypes: popups, video sources, navigation moves, render camera modes and reference,
 * with None as 0.
 */
namespace Dementia
{
	public enum XMLRegionSubType
	{
		None,
        PopupImage,
		PopupWeb,
		VideoWeb,
		VideoBundle,
		VideoDoc,
		VideoYoutube,
		NavigateDown,
        NavigateScrollBoxLeft,
		NavigateScrollBoxRight,
		RenderCameraFollow,
		RenderCameraCircle,
        PopupBkgImage,
        Reference

    }
}
