/*
 * A full-size screen saver view that alternates two moment images behind a flip overlay, driven by
 * a polled state machine. InitStates registers the states in the order they run: init, load, wait
 * for the load, then a loop that fills the face chosen by the overlay's _IsFlipped flag and waits
 * for its image. Once that image is loaded, the overlay flips and the loop goes back to
 * StateCheck. Load fills _MomentList on the main thread and signals completion through
 * _LoadFinished. Open starts the machine, and Close routes it through StateStopTimer to stop it.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using XLabs;

namespace Dementia
{
    public class RxScreenSaverMoments : ContentView
    {
        #region Members

        /// <summary>
        /// The two faces handed to the overlay; each starts with a label and later has its Content
        /// swapped for a moment image.
        /// </summary>
        private ContentView _Moment1View = null;
        private ContentView _Moment2View = null;

        private RxFancyLabel _Label1 = null;
        private RxFancyLabel _Label2 = null;
        private RxFlipOverlay _Overlay = null;

        /// <summary>
        /// Size passed to Create, reused for every RxMomentImageView built in StateCheck.
        /// </summary>
        private double _Width = 0;
        private double _Height = 0;

        /// <summary>
        /// Set by Close so repeated calls request StateStopTimer only once; Open clears it when it
        /// starts the machine.
        /// </summary>
        private bool _IsClosing = false;
        /// <summary>
        /// Written inside the main-thread lambda in Load and polled by StateWaitLoad; false while a
        /// load is pending.
        /// </summary>
        private bool _LoadFinished = false;

        /// <summary>
        /// Indices into _MomentList for the two faces; GetRandomIndex avoids both when picking a
        /// new one.
        /// </summary>
        private int _Moment1Index = 0;
        private int _Moment2Index = 0;
        private RxMomentImageView _Moment1 = null;
        private RxMomentImageView _Moment2 = null;

        /// <summary>
        /// Starts at 0, so the first StateCheck fills a face at once; after that it holds the
        /// user's change duration.
        /// </summary>
        private double _WaitTime = 0;
        #endregion Members

        #region Public attributes

        public RxStateList mStates = new RxStateList("RxScreenSaverMoments");

        private List<Moment> _MomentList = new List<Moment>();

        #endregion Public attributes

        #region Constructors & destructors

        /// <summary>
        /// Create must run first, because StateWaitLoad and StateCheck use the label, views and
        /// overlay it builds.
        /// </summary>
        public RxScreenSaverMoments(double pWidth, double pHeight)
        {
            this.Create(pWidth, pHeight);
            this.InitStates();
        }
        #endregion Constructors & destructors

        #region public functions

        public void Open()
        {
            // Start is skipped while the machine is already running, so a second Open leaves
            // _IsClosing as it is.
            if (mStates.IsRunning() == false)
            {
                mStates.Start(10);
                this._IsClosing = false;
            }
        }
        public void Close()
        {
            if (this._IsClosing)
            {
                return;
            }
            this._IsClosing = true;
            mStates.Request("StateStopTimer");
        }
        public void Load()
        {
            // The body runs later on the main thread, so callers cannot rely on the list being
            // filled when Load returns.
            Device.BeginInvokeOnMainThread(
                async () =>
                {
                    this._LoadFinished = false;

                    List<Moment> moments = await MomentService.Instance.GetMoments();
                    Console.WriteLine("Gotten:" + moments.Count);

                    // The loop only takes moments with an empty MomentType and makes up to six
                    // passes over the same result, appending duplicates until there are at least
                    // four. Example: one qualifying moment gives a list of four copies after four
                    // passes; none gives an empty list after six passes.
                    int count = 5;
                    do
                    {
                        foreach (Moment moment in moments)
                        {
                            if (string.IsNullOrEmpty(moment.MomentType))
                            {
                                this._MomentList.Add(moment);
                            }
                        }
                        if (this._MomentList.Count >= 4)
                        {
                            break;
                        }
                    }
                    while (count-- > 0);

                    Console.WriteLine("Really Gotten:" + this._MomentList.Count);

                    // With exactly four entries HasRandom is false, so the faces start on indices
                    // 0 and 1 and StateCheck keeps them.
                    if (this.HasRandom())
                    {
                        this._Moment1Index = this.GetRandomIndex();
                        this._Moment2Index = this.GetRandomIndex();
                    }
                    else
                    {
                        this._Moment1Index = 0;
                        this._Moment2Index = 1;
                    }
                    this._LoadFinished = true;
                }
            );
        }
        public void Create(double pWidth, double pHeight)
        {
            this._Width = pWidth;
            this._Height = pHeight;

            this._Label1 =
                new RxFancyLabel()
                {
                    WidthRequest = pWidth,
                    HeightRequest = pHeight,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White,
                    Text = Strings.ScreensaverLoadingMoments
                };

            this._Label2 =
                new RxFancyLabel()
                {
                    WidthRequest = pWidth,
                    HeightRequest = pHeight,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White,
                    Text = "Label 2"
                };

            _Moment1View = new ContentView
            {
                WidthRequest = pWidth,
                HeightRequest = pHeight,
                Content = _Label1
            };

            _Moment2View = new ContentView
            {
                WidthRequest = pWidth,
                HeightRequest = pHeight,
                Content = _Label2
            };

            this._Overlay =
                new RxFlipOverlay(
                    this._Moment1View,
                    this._Moment2View,
                    new Rectangle(0, 0, pWidth, pHeight)
                );
            this.Content = this._Overlay;
        }
        #endregion public functions

        #region Helper functions

        /// <summary>
        /// More than four entries are needed before indices are chosen at random.
        /// </summary>
        public bool HasRandom()
        {
            return this._MomentList.Count > 4;
        }

        public int GetRandomIndex()
        {
            if (this.HasRandom())
            {
                // The loop tries up to 101 draws for an index that differs from both current ones,
                // then falls back to any index. With four or fewer entries it goes straight to the
                // fallback, which can repeat a shown index.
                int count = 100;
                do
                {
                    int random = RxUtils.Random.Next(0, this._MomentList.Count);
                    if ((this._Moment1Index != random) && (this._Moment2Index != random))
                    {
                        return random;
                    }
                }
                while (count-- > 0);
            }
            return RxUtils.Random.Next(0, this._MomentList.Count);
        }
        #endregion Helper functions

        #region States

        public int StateInit(RxState pState, float pTime)
        {
            mStates.mDegbugOnOff = false;
            pState.Next();
            return 0;
        }
        public int StateLoad(RxState pState, float pTime)
        {
            // Load is called only after the state has been active for more than half a second.
            if (pState.GetTimeActive() > 0.5)
            {
                this.Load();
                // Because Load is queued, these values may still be the ones from before the load.
                Console.WriteLine("StateLoad1:" + this._MomentList.Count + ":"
                    + this._Moment1Index + "," + this._Moment2Index);
                pState.Next();
            }
            return 0;
        }
        public int StateWaitLoad(RxState pState, float pTime)
        {
            if (this._LoadFinished == false)
            {
                return 0;
            }
            Console.WriteLine("StateWaitLoad: finished:" + this._MomentList.Count);

            // With no usable moments the machine stays in this state and keeps showing the empty
            // message on the first face.
            if (this._MomentList.Count > 0)
            {
                pState.Next();
            }
            else
            {
                this._Label1.Text = Strings.ScreensaverEmptyMoments;
            }
            return 0;
        }
        public int StateCheck(RxState pState, float pTime)
        {
            // The state returns here until it has been active for at least _WaitTime.
            if (pState.GetTimeActive() < this._WaitTime)
            {
                return 0;
            }
            this._WaitTime = AccountService.Instance.User.SettingScreensaverChangeDuration;

            // When the overlay is flipped, the first face gets the new moment; otherwise the
            // second does. StateWait then flips to that face once its image reports loaded.
            if (this._Overlay._IsFlipped)
            {
                if (this.HasRandom())
                {
                    this._Moment1Index = this.GetRandomIndex();
                }
                Console.WriteLine("StateCheck:" + this._MomentList.Count + ":"
                    + this._Moment1Index + "," + this._Moment2Index);

                // The new image view replaces the face's content and its Load is started here, so
                // StateWait only has to poll IsLoaded.
                this._Moment1 =
                    new RxMomentImageView(
                        this._MomentList[this._Moment1Index],
                        this._Width, this._Height,
                        true
                    );
                this._Moment1View.Content = this._Moment1;
                this._Moment1.Load();
                pState.Next();
            }
            else
            {
                if (this.HasRandom())
                {
                    this._Moment2Index = this.GetRandomIndex();
                }
                Console.WriteLine("StateCheck:" + this._MomentList.Count + ":"
                    + this._Moment1Index + "," + this._Moment2Index);

                this._Moment2 =
                    new RxMomentImageView(
                        this._MomentList[this._Moment2Index],
                        this._Width, this._Height,
                        true
                    );
                this._Moment2View.Content = this._Moment2;
                this._Moment2.Load();
                pState.Next();
            }
            return 0;
        }
        public int StateWait(RxState pState, float pTime)
        {
            // This checks the same face StateCheck just filled, since _IsFlipped does not change
            // until Flip is called here.
            if (this._Overlay._IsFlipped)
            {
                if (this._Moment1.IsLoaded())
                {
                    Console.WriteLine("StateWait: Loaded moment 1:" + this._MomentList.Count + ":"
                        + this._Moment1Index + "," + this._Moment2Index);
                    this._Overlay.Flip();
                    // Requesting StateCheck repeats the cycle, which then fills the face that has
                    // just been flipped away.
                    mStates.Request("StateCheck");
                }
            }
            else
            {
                if (this._Moment2.IsLoaded())
                {
                    Console.WriteLine("StateWait: Loaded moment 2:" + this._MomentList.Count + ":"
                        + this._Moment1Index + "," + this._Moment2Index);
                    this._Overlay.Flip();
                    mStates.Request("StateCheck");
                }
            }
            return 0;
        }
        public int StateStopTimer(RxState pState, float pTime)
        {
            // The machine is stopped before it moves on to StateEnd, which does nothing.
            mStates.Stop();
            pState.Next();
            return 0;
        }
        public int StateEnd(RxState pState, float pTime)
        {
            return 0;
        }
        public int StateEmptyGUI(RxState pState, float pTime)
        {
            return 0;
        }

        public void InitStates()
        {
            // Every state uses StateEmptyGUI as its second callback, and the machine is placed on
            // StateInit but only runs once Open starts it.
            mStates.Add(0, "StateInit", StateInit, StateEmptyGUI);

            mStates.Add(0, "StateLoad", StateLoad, StateEmptyGUI);
            mStates.Add(0, "StateWaitLoad", StateWaitLoad, StateEmptyGUI);

            mStates.Add(0, "StateCheck", StateCheck, StateEmptyGUI);
            mStates.Add(0, "StateWait", StateWait, StateEmptyGUI);

            mStates.Add(0, "StateStopTimer", StateStopTimer, StateEmptyGUI);

            mStates.Add(0, "StateEnd", StateEnd, StateEmptyGUI);

            mStates.Goto("StateInit");
        }

        #endregion States
    }
}
