/*
 * Keeps a process-wide cache of appointment log records from an Azure Mobile Services table and
 * offers create, update and delete calls against that table. The refresh methods replace the cache
 * with the records of the signed-in user and the selected patient, sorted by date ascending. The
 * lookup and confirmation methods only scan that cached list, so they reflect whatever the last
 * refresh loaded. SetAlertConfirmed records a confirmation time on the UI thread and creates a log
 * when none is found. Each server call takes its client from the Xamarin.Forms DependencyService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Microsoft.WindowsAzure.MobileServices;
using Dementia.AzureCustomAuth.Handlers;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Dementia
{
    public class AppointmentlogService
    {
        /// <summary>
        /// Created lazily by the Instance getter; the private constructor leaves that getter as the
        /// only way to obtain an instance.
        /// </summary>
        private static AppointmentlogService _instance;

        private AppointmentlogService()
        {
            // The collections are created up front, so views can bind to _LogList before the first
            // refresh and Clear never meets null.
            _LogList = new ObservableCollection<Appointmentlog>();
            _LogLookup = new Dictionary<DateTime, ObservableCollection<Appointmentlog>>();
        }

        public event EventHandler OnChanged;
        public static AppointmentlogService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AppointmentlogService();
                }
                return _instance;
            }
        }

        /// <summary>
        /// After a refresh this list is sorted ascending by Date, and GetAppointmentLog(DateTime)
        /// relies on that order to stop early. It is cleared and refilled item by item rather than
        /// replaced, so bound views get a reset followed by one add notification per record.
        /// </summary>
        public ObservableCollection<Appointmentlog> _LogList { get; set; }
        public Dictionary<DateTime, ObservableCollection<Appointmentlog>> _LogLookup { get; set; }
        public string ErrorCode = string.Empty;


        /// <summary>
        /// Loads the records whose UserId matches the user or the patient. With no patient
        /// selected, the second clause compares against "-", so only the user's own records match.
        /// The cache is emptied only after the awaited query returns, so a failing query throws and
        /// leaves the previous contents in place.
        /// </summary>
        public async Task RefreshList()
        {

            ZumoAuthHeaderHandler handler = new ZumoAuthHeaderHandler(ConstantData.CurrentUser);
            MobileServiceClient mobileDBClient = DependencyService.Get<IAzureAuth>().Client;

            // The IDs are escaped because they are placed inside single-quoted literals of the
            // OData filter string.
            string filter = string.Format("(UserId eq '{0}' ) OR (UserId eq '{1}')", EscapeFilterValue(AccountService.Instance.User.Id), (AccountService.Instance.Patient != null) ? EscapeFilterValue(AccountService.Instance.Patient.Id) : "-");
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            List<Appointmentlog> list = await mobileDBClient.GetTable<Appointmentlog>().
                                                WithParameters(parameters).
                                                Where(filter).
                                                ToListAsync();
            _LogList.Clear();
            _LogLookup.Clear();

            // The server query sets no order, so the records are sorted here before they are
            // copied into the cache.
            ObservableCollection<Appointmentlog> AppointmentLoglist = new ObservableCollection<Appointmentlog>(from Appointmentlog list1
                                                                                 in list
                                                                                 orderby list1.Date ascending
                                                                                 select list1);

            for (int cnt = 0; cnt < AppointmentLoglist.Count; cnt++)
            {
                _LogList.Add(AppointmentLoglist[cnt]);
            }
        }

        /// <summary>
        /// Runs the same query as RefreshList but keeps only records whose Date lies in the
        /// inclusive range pFrom to pTo, compared including time of day. For example, a pTo at
        /// midnight excludes records from later that day. This method expects a selected patient,
        /// because Patient.Id is read directly.
        /// </summary>
        public async Task RefreshCustomList(User pUser, DateTime pFrom, DateTime pTo)
        {

            ZumoAuthHeaderHandler handler = new ZumoAuthHeaderHandler(ConstantData.CurrentUser);
            MobileServiceClient mobileDBClient = DependencyService.Get<IAzureAuth>().Client;

            string filter = string.Format("(UserId eq '{0}' ) OR (UserId eq '{1}')", EscapeFilterValue(AccountService.Instance.User.Id), EscapeFilterValue(AccountService.Instance.Patient.Id));
            Dictionary<string, string> parameters = new Dictionary<string, string>();


            List<Appointmentlog> list = await mobileDBClient.GetTable<Appointmentlog>().
                                                WithParameters(parameters).
                                                Where(filter).
                                                ToListAsync();
            _LogList.Clear();
            _LogLookup.Clear();

            ObservableCollection<Appointmentlog> AppointmentLoglist = new ObservableCollection<Appointmentlog>(from Appointmentlog list1
                                                                                 in list
                                                                                 where (list1.Date >= pFrom && list1.Date <= pTo)
                                                                                 orderby list1.Date ascending
                                                                                 select list1);

            for (int cnt = 0; cnt < AppointmentLoglist.Count; cnt++)
            {
                _LogList.Add(AppointmentLoglist[cnt]);
            }

        }

        /// <summary>
        /// Doubles each apostrophe, so O'Brien becomes O''Brien, which is how a quote is written
        /// inside an OData string literal. A null value is passed through unchanged.
        /// </summary>
        private static string EscapeFilterValue(string pValue)
        {
            return (pValue == null) ? pValue : pValue.Replace("'", "''");
        }


        /// <summary>
        /// Returns the same instance that was passed to InsertAsync; a failed insert surfaces as an
        /// exception.
        /// </summary>
        public async Task<Appointmentlog> Create(Appointmentlog pLog)
        {

            ZumoAuthHeaderHandler handler = new ZumoAuthHeaderHandler(ConstantData.CurrentUser);
            MobileServiceClient mobileDBClient = DependencyService.Get<IAzureAuth>().Client;

            await mobileDBClient.GetTable<Appointmentlog>().InsertAsync(pLog);
            return pLog;
        }

        /// <summary>
        /// Returns true whenever the awaited call completes; a failure throws instead, so false is
        /// never returned.
        /// </summary>
        public async Task<bool> Update(Appointmentlog pLog)
        {
            ZumoAuthHeaderHandler handler = new ZumoAuthHeaderHandler(ConstantData.CurrentUser);
            MobileServiceClient mobileDBClient = DependencyService.Get<IAzureAuth>().Client;

            await mobileDBClient.GetTable<Appointmentlog>().UpdateAsync(pLog);
            return true;
        }

        /// <summary>
        /// As with Update, true is returned on completion, and a failed delete throws.
        /// </summary>
        public async Task<bool> Delete(Appointmentlog pLog)
        {
            ZumoAuthHeaderHandler handler = new ZumoAuthHeaderHandler(ConstantData.CurrentUser);
            MobileServiceClient mobileDBClient = DependencyService.Get<IAzureAuth>().Client;

            await mobileDBClient.GetTable<Appointmentlog>().DeleteAsync(pLog);
            return true;
        }

        /// <summary>
        /// Returns every cached log whose date, with time cleared, equals the date of pDate.
        /// Because the list is sorted, searching for 3 March skips the 1 and 2 March entries,
        /// collects the 3 March ones and breaks at the first 4 March entry. The result is empty
        /// when nothing matches.
        /// </summary>
        public List<Appointmentlog> GetAppointmentLog (DateTime pDate)
        {
            DateTime Current = ModelData.ClearTimeDate(pDate);
            List<Appointmentlog> lAppointmentlog = new List<Appointmentlog>();

            foreach (Appointmentlog userlog in _LogList)
            {
                DateTime Checkdate = ModelData.ClearTimeDate(userlog.Date);

                if (Checkdate > Current)
                {
                    break;
                }

                if (Checkdate == Current)
                {
                    lAppointmentlog.Add(userlog);
                }
            }

            return lAppointmentlog;
        }

        /// <summary>
        /// For an appointment with RepeatType 0, the first cached log with that ID is returned
        /// whatever its date. For any other RepeatType, only a log on the same day as pDate counts.
        /// Returns null when AgendaService does not know the appointment or no log matches.
        /// </summary>
        public Appointmentlog GetAppointmentLog(string pId, DateTime pDate)
        {
            DateTime Current = ModelData.ClearTimeDate(pDate);

            Appointment lAppointment = AgendaService.Instance.Find(pId);
            if (lAppointment != null)
            {
                bool repeatable = (lAppointment.RepeatType == 0) ? false : true;

                foreach (Appointmentlog userlog in _LogList)
                {
                    if (userlog.AppointmentId == pId)
                    {
                        if (!repeatable)
                        {
                            // Ook zonder dat we een datum (Current) hebben moeten we wel de eerste opgeven.
                            return userlog;
                        }

                        DateTime Checkdate = ModelData.ClearTimeDate(userlog.Date);

                        if (Checkdate == Current)
                        {
                            return userlog;
                        }
                    }
                }
            }
            return null;
        }

        public void SetAlertConfirmed(string pId, DateTime pAppointmentStartTime)
        {
            // The lookup runs on the caller's thread before dispatching. All storage happens on
            // the main thread and any exception is only written to the console, so the caller
            // never learns the outcome.
            Appointmentlog lLog = GetAppointmentLog(pId, pAppointmentStartTime);

            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                if (lLog == null)
                {
                    // The log belongs to the user when the user is a patient, and otherwise to the
                    // selected patient. When neither applies, nothing is stored.
                    User lUser = (AccountService.Instance.User.IsPatient) ? AccountService.Instance.User : (AccountService.Instance.Patient != null) ? AccountService.Instance.Patient : null;
                    if (lUser != null)
                    {
                        System.Console.WriteLine("WARNING: There is no Appointmetlog found for " + pId +"Becasue of legacy data. Creating new Log");
                        // The alarm fields are set to DateTime.MinValue, the same value
                        // IsConfirmed treats as unconfirmed. The new log is not added to _LogList,
                        // so lookups see it only after the next refresh.
                        await Create(new Appointmentlog()
                        {
                            AppointmentId = pId,
                            UserId = lUser.Id,
                            Date = pAppointmentStartTime,
                            DateConfirm = DateTime.Now,
                            Alarm1Date = DateTime.MinValue,
                            Alarm2Date = DateTime.MinValue,
                            Alarm3Date = DateTime.MinValue,
                            Alarm1DateConfirm = DateTime.MinValue,
                            Alarm2DateConfirm = DateTime.MinValue,
                            Alarm3DateConfirm = DateTime.MinValue,
                        });
                    }
                } else
                {
                    lLog.DateConfirm = DateTime.Now;
                }

                // Update runs only for a log that already existed, because lLog stays null after
                // the Create branch.
                if (lLog != null && !await Update(lLog)) System.Console.WriteLine("Could not update Confirmtime");
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("Could not store Confirmtime: " + ex.Message);
                }
            });
        }

        public DateTime GetAlertConfirmed (string pId, DateTime pAppointmentStartTime)
        {
            Appointmentlog lLog = GetAppointmentLog(pId, pAppointmentStartTime);

            // DateTime.MinValue is returned both when no log exists and when a log was never
            // confirmed.
            if (lLog == null) return DateTime.MinValue;
            return lLog.DateConfirm;
        }

        public bool IsConfirmed(string pId, DateTime pAppointmentStartTime)
        {
            Appointmentlog lLog = GetAppointmentLog(pId, pAppointmentStartTime);

            // Only the date parts are compared, so any DateConfirm on a day after 1 January 0001
            // counts as confirmed, and one left at MinValue does not.
            if ((lLog != null) && (ModelData.ClearTimeDate(lLog.DateConfirm) > ModelData.ClearTimeDate(DateTime.MinValue)))
            {
                return true;
            }
            return false;
        }

        public async Task<bool> HasItems(string pUserId)
        {
            MobileServiceClient mobileDBClient = DependencyService.Get<IAzureAuth>().Client;
            // Queries the server rather than the cache and fetches at most one record. The UserId
            // comparison is a LINQ expression, so no manual escaping is needed here.
            return (await mobileDBClient.GetTable<Appointmentlog>().Where(l => l.UserId == pUserId).Take(1).ToListAsync()).Count > 0;
        }

        public void Clear()
        {
            // Empties only the local cache; server records are untouched, and lookups return
            // nothing until the next refresh.
            _LogList.Clear();
            _LogLookup.Clear();
        }
    }
}
