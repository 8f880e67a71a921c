/*
 * Raises a full-screen alarm for agenda appointments and decides when one is due. The static
 * members keep one shared list of appointments. RefreshList reloads that list when the day changes
 * or 30 minutes have passed, and subscribes to agenda changes once. It then calls CheckAlarm,
 * which fires the first appointment whose alarm moment is within six minutes: a patient gets a
 * pushed page, otherwise a dialog reports it. Each page builds its view and runs a state machine
 * that speaks the title, animates and repeats the alarm sound until the user accepts or the tries
 * run out, then pops itself; leaving the page stops the sound, drops the view and removes its
 * appointment from the shared list.
 */
using System;
using System.Collections.Generic;
using Akavache;
using Xamarin.Forms;

namespace Dementia
{
	/// <summary>
	/// Static members are shared by every alarm page and by the checking code; instance members
	/// belong to one page and its state machine.
	/// </summary>
	public class RxAlarmPage : ContentPage
	{
        //***********************************************************
        //*** static functions
        //***********************************************************

        public static bool _AlarmActive=false;
        public static bool _IsOpen = false;
        public static List<ModelAppointment> _AgendaList = new List<ModelAppointment>();
        /// <summary>
        /// Starting a day back makes the first RefreshList see a different day, so it loads the
        /// list at once.
        /// </summary>
        public static DateTime _LastRefresh = DateTime.Now.AddDays(-1);
        public static DateTime _LastCheck=DateTime.Now.AddDays(-1);
        private static double _TotalMinutesCheck=1;
        /// <summary>
        /// Set once RefreshList has attached its handler, so repeated refreshes never add the
        /// handler a second time.
        /// </summary>
        public static bool OnAppointmentChangedEnabled = false;

        /// <summary>
        /// Pushes only for a non-null appointment with AlarmEnabled true; being async void, the
        /// caller cannot await the push or see its errors.
        /// </summary>
        public static async void InternalLaunchAlarmPage(ModelAppointment pAppointment)
        {
            if (pAppointment != null)
            {
                if (pAppointment.AlarmEnabled==true)
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new RxAlarmPage(pAppointment));
            }
        }

        /// <summary>
        /// Gives up at once while _AlarmActive is false, and on a phone until
        /// MobileMainPage.Instance exists.
        /// </summary>
        public static void CheckAlarm()
        {
            // Do nothing if alarm is not active, or if we have a phone and no loaded landing page
            if ((!_AlarmActive) ||
             ( (Xamarin.Forms.Device.Idiom==TargetIdiom.Phone) && (MobileMainPage.Instance==null) ) )
            {
                return;
            }

            Console.WriteLine(DateTime.Now.ToString("********** [yyyy-MM-dd HH:mm:ss] ") + "Checking agenda list ("+_AgendaList.Count+")");
            if (_AgendaList.Count>0)
            {
                foreach (ModelAppointment lA in _AgendaList)
                {
                    // lT is how far now lies past the alarm moment, StartDate minus AlarmTime
                    // minutes. Example: start 10:00 with AlarmTime 15 gives 9:45; at 9:43 lT is -2
                    // minutes and at 9:50 it is +5, both inside the six-minute window below.
                    TimeSpan lT = DateTime.Now - lA.StartDate.AddMinutes(-lA.AlarmTime);
                    TimeSpan lShowSpan = DateTime.Now - lA.mShowTime;

                    
                    // Disabled or expired entries are skipped before the window test.
                    if ((!lA.AlarmEnabled) || (lA.IsExpired))
                        continue;

                    Console.WriteLine("Checking list:" + lA.DisplayTitle+":"+lT.TotalMinutes+" :"+lA.AlarmTime+" :"+lShowSpan.TotalMinutes);
                    // The alarm fires once, anywhere within 6 minutes before or after the alarm
                    // moment.
                    if (Math.Abs(lT.TotalMinutes)<=6 && !lA.IsShown)
                    {
                        // IsShown is set before anything is shown, so later checks inside the same
                        // twelve-minute window do not fire this appointment again.
                        lA.IsShown=true;
                        lA.mShowTime = DateTime.Now;
                        if (AccountService.Instance.User.IsPatient)
                        {
                            // While the app sleeps no page can be shown, so a system chat to the
                            // patient and an error dialog report the missed appointment instead.
                            if (!App.Instance.AppIsSleeping)
                            {
                                // BeginInvokeOnMainThread queues the push on the UI thread, where
                                // navigation has to run, and returns at once.
                                Device.BeginInvokeOnMainThread
                                (
                                    () =>
                                    {
                                        RxAlarmPage.InternalLaunchAlarmPage(lA);
                                    }
                                );
                            }
                            else
                            {
                                RxNotificationHub.SendChat("mz" + AccountService.Instance.GetPatientUniqueId(),"SYSTEM",String.Format(Strings.AlarmMissedAppointment,lA.Title));
                                DialogService.ShowError(String.Format(Strings.AlarmMissedAppointment,lA.Title));
                            }
                        }
                        else
                        {
                            // A user who is not a patient only gets a success dialog naming the
                            // loaded patient; with no patient loaded nothing is shown, but the
                            // appointment still counts as shown.
                            if (AccountService.Instance.Patient!=null)
                            {
                                User lPatient = AccountService.Instance.Patient;
                                DialogService.ShowSuccess(String.Format(Strings.AlarmSuccessFor, lPatient.Firstname, lA.DisplayTitle));
                           }
                        }
                        // Returning after the first firing appointment means one alarm per call at
                        // most; other due appointments keep IsShown false and fire on a later
                        // call.
                        return;
                    }
                    else
                    {
                        if (Math.Abs(lT.TotalMinutes)>10)
                            _TotalMinutesCheck = Math.Abs(lT.TotalMinutes) * 0.5;
                    }
                }
            }
            
            Console.WriteLine(DateTime.Now.ToString("********** [yyyy-MM-dd HH:mm:ss] ") + "Done Checking agenda list");
        }

        /// <summary>
        /// Reloads the list only when needed, but checks alarms on every call.
        /// </summary>
        public static void RefreshList()
        {
            TimeSpan lSt = DateTime.Now - _LastRefresh;
            // Reloads when the calendar day, as ModelData.ClearTimeDate reduces both times,
            // differs from the last refresh or more than 30 minutes have passed.
            if (ModelData.ClearTimeDate(DateTime.Now)!=ModelData.ClearTimeDate(_LastRefresh) || (lSt.TotalMinutes>30))
            {
                if (!OnAppointmentChangedEnabled)
                {
                    AgendaService.Instance.AppointmentChanged+=OnAppointmentAdded;
                    OnAppointmentChangedEnabled=true;
                }
                // The direct call reloads now; the subscribed event keeps the list current between
                // refreshes.
                OnAppointmentAdded(null,null);
                
            }
            CheckAlarm();
        }

        // Callback when the agenda list has been changed
        private static void OnAppointmentAdded(object pSender,EventArgs pArgs)
        {
            // Stamping _LastRefresh first restarts the 30-minute interval; the query starts 90
            // minutes in the past.
            _LastRefresh = DateTime.Now;
            _AgendaList=ModelData.GetAppointmentsForAlarm(DateTime.Now.AddMinutes(-90), 10);
            _TotalMinutesCheck = 1;
        }

        /// <summary>
        /// Public overload so other code can force a reload without event arguments.
        /// </summary>
        public static void OnAppointmentAdded() { OnAppointmentAdded(null, null); }

        //***********************************************************
        //*** variables
        //***********************************************************

        private AlarmAgendaView _Agenda;
        private ModelAppointment _Appointment;

        /// <summary>
        /// How long StateWait runs between visits to StateCountDown.
        /// </summary>
        private int _TimeOutSecs = 6;
        /// <summary>
        /// Passes left in StateCountDown and StateSendRequest before the alarm counts as missed;
        /// both states draw on this one counter.
        /// </summary>
        private int _TimeOutTries = 10;
        private User _User;

        private RxFancyLabel _InfoText;
        private RxImageButton _AcceptButton;

        /// <summary>
        /// Guards Close against a second stop request.
        /// </summary>
        private bool _IsClosing;
        public int _PageIndex;

        /// <summary>
        /// Guards InternalReturn against popping twice; Open clears it.
        /// </summary>
        private bool _IsReturning;
        public RxStateList mStates = new RxStateList("RxAlarmPage");

        /// <summary>
        /// Static counter that hands each built page its _PageIndex.
        /// </summary>
        public static int _InternalIndex = 0;
        /// <summary>
        /// True between OnAppearing and OnDisappearing of an alarm page.
        /// </summary>
        public static bool _IsOpened = false;

        //***********************************************************
        //*** functions
        //***********************************************************

        public RxAlarmPage(ModelAppointment pAppointment)
        {
            // InitStates already points the machine at StateInit, but nothing runs until Open
            // starts it.
            _Appointment = pAppointment;

            // Do not show a navigation bar
            NavigationPage.SetHasNavigationBar(this, false);

            // Create the container
            Create(pAppointment);

            // Set up the states
            InitStates();
        }

        /// <summary>
        /// Called from OnAppearing, so returning to the page restarts the sequence at StateInit.
        /// </summary>
        public void Open()
        {
            if (!mStates.IsRunning())
            {
                // _IsClosing is cleared only when the machine is started again, so Close works
                // again after a restart.
                mStates.Start(1000);
                _IsClosing = false;
            }

            // Going to StateInit even when already running restarts the sequence; clearing
            // _IsReturning lets the page pop itself again.
            mStates.Goto("StateInit");
            _IsReturning = false;
        }

        public void Close()
        {
            if (_IsClosing) return;

            _IsClosing = true;

            // Only a request: the machine stops when StateStopTimer runs and calls mStates.Stop.
            mStates.Request("StateStopTimer");
        }

        public void Create(ModelAppointment pAppointment)
        {
            // Each page gets a running index from the static counter (a new one when OnAppearing
            // builds it again), used to tell pages apart in the log.
            _PageIndex = _InternalIndex ++;
            bool isMobile = Device.Idiom == TargetIdiom.Phone;

            double lWidth=ModelSettings.ScaleX(900);
            double lHeight=ModelSettings.ScaleY(300);
            // Phones use the preference size for the button; larger devices use a uniformly scaled
            // 90.
            double lMargin=isMobile?Preferences._MobileMomentPhotoHeight :ModelSettings.ScaleUniform(90);
            double lButtonMargin = isMobile ? Preferences._MobileMomentPhotoHeight : ModelSettings.ScaleUniform(90);
            // Room for two lines of the XL font used by the info text.
            double lHeaderEndHeight = (RxFonts.FontsizeXL*2);
            double lX = (Preferences.ScreenWidth - lWidth)/2;
            double lY = (Preferences.ScreenHeight - lHeight - lHeaderEndHeight-lButtonMargin) / 2;
                 
            // Create the accept command.
            Command lAcceptCommand = new Command(async (object o) =>
            {
                ScreensaverPage.Touch();
                // Press feedback: shrink to 0.95 and back to 1, 50 each.
                await this.ScaleTo(0.95, 50, Easing.CubicOut);
                await this.ScaleTo(1, 50, Easing.CubicIn);

                // Confirm the alert and notify the agenda
                AppointmentlogService.Instance.SetAlertConfirmed(_Appointment.TemplateId, _Appointment.StartDate);
                ModelAppointment.SendAgendaUpdateMessage();

                Return();
            });

            // Create the agenda view
            _Agenda=new AlarmAgendaView(pAppointment)
            {
                WidthRequest = lWidth,
                HeightRequest = lHeight,
                Command=lAcceptCommand
            }; 


            // Create the info text
            _InfoText = new RxFancyLabel()
            {
                Text = string.Empty,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeXL,

                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,

                LineBreakMode = LineBreakMode.WordWrap,
                HeightRequest = lHeaderEndHeight,
                WidthRequest = Preferences.ScreenWidth
            };

            _AcceptButton = new RxImageButton()
            {
                Source = ImageSource.FromFile("ConfirmAlarm"),
	            HorizontalOptions = LayoutOptions.Center,
	            VerticalOptions = LayoutOptions.Center,
                WidthRequest =( (Device.Idiom == TargetIdiom.Phone) ? lMargin : lMargin) ,
                HeightRequest =( (Device.Idiom == TargetIdiom.Phone) ? lButtonMargin : lButtonMargin),
                Command = lAcceptCommand
            };
            _AcceptButton.Image.Aspect=Xamarin.Forms.Aspect.Fill;


            // Rows of 2, 2 and 1 stars share the height after padding as 40%, 40% and 20%: agenda,
            // info text, accept button.
            Grid lContainerGrid = new Grid()
            {
                BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
                Padding = Preferences._PaddingXLarge,
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
				{
					new RowDefinition { Height = new GridLength (2, GridUnitType.Star) },
					new RowDefinition { Height = new GridLength (2, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                },
                ColumnDefinitions =
				{
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}
                }
            };

            lContainerGrid.Children.Add(_Agenda, 0, 0);

            // Phones leave row 1 empty, though it still takes its 40%; _InfoText is still built
            // and updated by the states.
            if (!isMobile)
                lContainerGrid.Children.Add(_InfoText, 0, 1);

            lContainerGrid.Children.Add(_AcceptButton, 0, 2);

            this.Content = lContainerGrid;
        }

        public void Return(string pStr)
        {
            // Both the error dialog and the pop run on the UI thread.
            Device.BeginInvokeOnMainThread
            (()=>
                {
                    DialogService.ShowError(pStr);
                    InternalReturn(); 
                }
            );
        }

        public void Return()
        {
            Device.BeginInvokeOnMainThread(InternalReturn);
        }

        /// <summary>
        /// Both the accept command and a timeout can call Return; without the guard a second
        /// PopAsync would remove whatever page lies beneath.
        /// </summary>
        public async void InternalReturn()
        {
            // Prevent from re-entry
            if (_IsReturning) return;
            _IsReturning=true;
            await Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            RxStats.LogPage("Alarm");
            _IsOpened = true;
            base.OnAppearing();
            DialogService.HideLoading();

            Console.WriteLine("***********OnAppearing*********:"+_PageIndex);
            // A page shown again after one pushed over it was popped gets its content back.
            if (this.Content == null)
                Create(_Appointment);
            Open();
        }

        protected override void OnDisappearing()
        {
            RxSoundSystem.Stop(-1);
            base.OnDisappearing();

            Close();

            // Dropping the content releases the view tree; OnAppearing builds it again if the page
            // shows once more.
            this.Content = null;
            // Only this page's appointment leaves the shared static list, so CheckAlarm still sees
            // the others.
            _AgendaList.Remove(_Appointment);
            Console.WriteLine("***********OnDisappearing*********:" + _PageIndex);
            GC.Collect();
            Console.WriteLine("***********OnDisappearing*********:" + _PageIndex);
            _IsOpened = false;

            Console.WriteLine("Speech debug:"+DependencyService.Get<RxTextToSpeech>().GetStr());
        }

        /// <summary>
        /// The spoken title is added only when _TimeOutTries is 2, after eight passes through
        /// StateCountDown; the alarm sound plays on every call.
        /// </summary>
        public void HandleSound()
        {
            if (_TimeOutTries==2)
            {
                // Handle speech first
                HandleSound(true);
            }
            HandleSound(false);
        }

        public void HandleSound(bool pSpeechFlag)
        {
            if (pSpeechFlag)
            {
                string textStart=string.Empty;
                // Say "About to start"
                if ((_Appointment.StartDate-DateTime.Now).TotalSeconds>0)
                {
                    textStart = String.Format(Strings.AlarmSpeakAboutToStart, RxConversion.TimeDiffToString(_Appointment.StartDate));
                }
                string lText = textStart+"."+_Appointment.DisplayTitle;
                DependencyService.Get<RxTextToSpeech>().Speak(lText);
                Console.WriteLine("Speech debug:"+DependencyService.Get<RxTextToSpeech>().GetStr());
            }
            else
            {
                // Plays the alarm sound for the signed-in user.
                RxSoundSystem.PlayAlarmSound(AccountService.Instance.User);
            }
        }
       //***********************************************************
        //*** state code
        //***********************************************************

        public int StateInit(RxState pState, float pTime)
        {
            // _User is captured here for the missed-alarm message in StateCountDown.
            _User = AccountService.Instance.User;
            mStates.mDegbugOnOff=false;
            _InfoText.Text=_Appointment.DisplayTitle;
            HandleSound(true);
            pState.Next();
            return 0;
        }

        /// <summary>
        /// Flips on each StateWait tick to drive the calling animation and the blinking "..".
        /// </summary>
        bool lInOutFlag=false;
        public int StateCountDown(RxState pState, float pTime)
        {
            ScreensaverPage.Touch();

            // The post-decrement check passes while the counter is 10 down to 1, so ten passes go
            // on; the eleventh, at 0, falls through and the alarm is missed.
            if (_TimeOutTries-- > 0)
            {
                pState.Next();
                return 0;
            }
            // Send a messge to the patient
            if (_User.IsPatient)
                RxNotificationHub.SendChat("mz" + _User.UniqueId, "SYSTEM", String.Format(Strings.AlarmMissedAlarm, _Appointment.Title));

            DialogService.ShowError(String.Format(Strings.AlarmMissedFor, _Appointment.Title));
            Return();
            // Return pops the page and the request stops the machine; leaving the page also calls
            // Close.
            mStates.Request("StateStopTimer");
            return 0;
        }
        public int StateWait(RxState pState, float pTime)
        {
            ScreensaverPage.Touch();

            lInOutFlag=!lInOutFlag;
            _Agenda.AnimateCalling(lInOutFlag);
            _InfoText.Text = _Appointment.Title + (lInOutFlag ? ".." : string.Empty);
            // After more than _TimeOutSecs in this state the sound repeats and control goes back
            // to StateCountDown, which spends one try.
            if (pState.GetTimeActive() > _TimeOutSecs)
            {
                HandleSound();
                mStates.Request("StateCountDown");
            }
            return 0;
        }
        public int StateSendRequest(RxState pState, float pTime)
        {
            ScreensaverPage.Touch();

            // Shares _TimeOutTries with StateCountDown, so passes here use up the same tries.
            if (_TimeOutTries-- > 0)
            {
                pState.Next();
                return 0;
            }

            // Unlike StateCountDown, this sends the chat whatever the user's role, and it does not
            // request StateStopTimer.
            RxNotificationHub.SendChat("mz" + _User.UniqueId, "SYSTEM", String.Format(Strings.AlarmMissedAppointment, _Appointment.Title));
                        DialogService.ShowError(String.Format(Strings.AlarmMissedAppointment, _Appointment.Title));
            Return();

      

            return 0;
        }



        public int StateStopTimer(RxState pState, float pTime)
        {
            // The machine is stopped first; pState.Next only moves it to the following state.
            mStates.Stop();
            pState.Next();

            return 0;
        }

        /// <summary>
        /// Does nothing; no state moves past it.
        /// </summary>
        public int StateEnd(RxState pState, float pTime)
        {
            return 0;
        }

        /// <summary>
        /// Every state's second delegate, which draws nothing.
        /// </summary>
        public int StateEmptyGUI(RxState pState, float pTime)
        {
            return 0;
        }

        public void InitStates()
        {
            // Six states are registered; pState.Next, StateWait's request and Close move between
            // them by these names.
            mStates.Add(TimeType.GAME, "StateInit", StateInit, StateEmptyGUI);
            mStates.Add(TimeType.GAME, "StateCountDown", StateCountDown, StateEmptyGUI);
            mStates.Add(TimeType.GAME, "StateWait", StateWait, StateEmptyGUI);
            mStates.Add(TimeType.GAME, "StateSendRequest", StateSendRequest, StateEmptyGUI);
            mStates.Add(TimeType.GAME, "StateStopTimer", StateStopTimer, StateEmptyGUI);
            mStates.Add(TimeType.GAME, "StateEnd", StateEnd, StateEmptyGUI);

            mStates.Goto("StateInit");
        }
    }
}
