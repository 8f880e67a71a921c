namespace Dementia
{
    /// <summary>
    /// An RxVideoView that RxYoutubeVideoRenderer plays with the standard media controls.
    /// </summary>
    public class RxYoutubeVideoView : RxVideoView
    {
        public RxYoutubeVideoView()
        {
        }
    }
}
