/*
 * The region kinds, from popups and links to video, browser and render boxes.
 */
namespace Dementia
{
	public enum XMLRegionType
	{
		Popup,
        Link,
        Reference,
		Video,
		Browser,
		Audio,
		Navigate,
		TargetContent,
		DetailBox,
        ScrollBox,
		BrowserBox,
		RenderBox,
	}
}
