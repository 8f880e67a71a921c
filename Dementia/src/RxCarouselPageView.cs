/*
 * Base view for a carousel page tied to one day, with a load and unload lifecycle that subclasses
 * fill in through _DoLoad and _DoUnload. The mLoaded flag makes repeated Load or Unload calls
 * no-ops until the state changes.
 */
namespace Dementia {
	public class RxCarouselPageView : Xamarin.Forms.ContentView {
		protected System.DateTime				mToday;
		protected bool							mLoaded;

        public RxCarouselPageView() {
            this.RequestUnload		= false;
            this.mLoaded			= false;
		}

        public bool RequestUnload {
            get; set;
        }

        public System.DateTime Day {
            get { return mToday; }
        }

        public bool IsLoaded {
            get { return mLoaded; }
        }

        public void Load(System.DateTime pToday) {
            if (mLoaded)
                return;

            // The day and the loaded flag are set before _DoLoad runs, so a Load call made from
            // inside the hook returns at once.
            mToday = pToday;
            mLoaded = true;
            _DoLoad();
        }

        public void Unload() {
            // The request flag is cleared even when nothing is loaded.
            RequestUnload = false;

            if (!mLoaded)
                return;

            _DoUnload();
            // Cleared only after _DoUnload, so the hook still sees IsLoaded as true and Day as its
            // day.
            mLoaded = false;
        }

        protected virtual void _DoLoad() {
        }

        protected virtual void _DoUnload() {
        }
	}
}
