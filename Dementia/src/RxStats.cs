/*
 * Reports page views and user actions to a logging API by building a query string and sending it
 * as an HTTP GET. LogPage and LogAction each start the query with their own flag and an encoded
 * msg, then hand it to SendString, which adds user, account, language and time fields and issues
 * the request. LogPage also reports the page through GASConnect, which Init sets up. Nothing is
 * sent on the simulator or when no one is signed in, and send failures only reach the console.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;

namespace Dementia
{
    public class RxStats
    {
        public RxStats()
        {
            
        }

        
        public static void Init()
        {
            // Initialize Social Stats tracking
            GASConnect.Init();
        }

        public static void LogPage(string pStr)
        {
            // Social Stats
            GASConnect.Track_App_Page(pStr);

            string lRequest = "logpage=true";

            lRequest += "&msg=" + HttpUtility.UrlEncode(pStr);
           
            SendString(lRequest);
        }


        /// <summary>
        /// Empty or null extra parameters are left out, so the f-numbers can have gaps: with only
        /// pParam2 set, just f2 is sent.
        /// </summary>
        /// <summary>
        /// Logs the error as the action "Error", with the message and the exception's type.
        /// </summary>
        public static void LogError(string pStr, Exception pException)
        {
            // The message becomes f1 and the exception's type name becomes f2; for example,
            // LogError("Save failed", new IOException()) sends
            // logaction=true&msg=Error&f1=Save+failed&f2=IOException.
            LogAction("Error", pStr, pException.GetType().Name);
        }

        public static void LogAction(string pStr, string pParam1 = "", string pParam2 = "", string pParam3 = "", string pParam4 = "", string pParam5 = "")
        {
            

            // Each value is URL-encoded, and the f-fields are appended after msg in parameter
            // order.
            string lRequest = "logaction=true";

            lRequest += "&msg=" + HttpUtility.UrlEncode(pStr);
            if (!string.IsNullOrEmpty(pParam1))
            {
                lRequest += "&f1=" + HttpUtility.UrlEncode(pParam1);
            }
            if (!string.IsNullOrEmpty(pParam2))
            {
                lRequest += "&f2=" + HttpUtility.UrlEncode(pParam2);
            }
            if (!string.IsNullOrEmpty(pParam3))
            {
                lRequest += "&f3=" + HttpUtility.UrlEncode(pParam3);
            }
            if (!string.IsNullOrEmpty(pParam4))
            {
                lRequest += "&f4=" + HttpUtility.UrlEncode(pParam4);
            }
            if (!string.IsNullOrEmpty(pParam5))
            {
                lRequest += "&f5=" + HttpUtility.UrlEncode(pParam5);
            }
        
            SendString(lRequest);
        }

        public static void SendString(string pStr)
        {
            // Returns before building anything, so simulator runs never reach the network.
            if (Preferences._Simulator)
            {
                return;
            }

            try
            {
                if (AccountService.Instance._IsSignedIn)
                {
                    // Optional parameters
                    string lUser = string.Empty;
                    if (AccountService.Instance.User != null)
                    {
                        lUser += "&uid=" + HttpUtility.UrlEncode(AccountService.Instance.User.Id);
                        // The bool is appended unencoded, as True or False.
                        lUser += "&mz=" + AccountService.Instance.User.IsMantelzorger;
                    }
                    if (AccountService.Instance.Account != null)
                    {
                        lUser += "&aid=" + HttpUtility.UrlEncode(AccountService.Instance.Account.Id);
                        // The username goes through RxConversion.Base64Encode and is not
                        // URL-encoded afterwards.
                        lUser += "&an=" + RxConversion.Base64Encode(AccountService.Instance.Account.Username);
                    }
                    lUser += "&r=" + ModelSettings.LanguageCode;
                    // Local time in round-trip format is encoded because it contains colons and
                    // may contain a plus sign in the offset.
                    lUser += "&d=" + HttpUtility.UrlEncode((DateTime.Now.ToString("O")));
                    HttpWebRequest lRequestString = (HttpWebRequest)WebRequest.Create(Preferences.AzureMobileServicesUrl+"api/applogapi?" + pStr + lUser);
                    // Set the Method property of the request to GET.
                    lRequestString.ContentType = "text/html";
                    lRequestString.Method = "GET";
                    // Get the response.
                    using (lRequestString.GetResponse()) { }
                }
            }
            catch (Exception)
            {
                // Any failure, including an error status raised as a WebException, is swallowed
                // here, so send failures do not reach the caller.
                Console.WriteLine("Failed to udate via internet");
            }
        }

        static public List<string> _Pages = new List<string>();
        static public List<string> _Actions = new List<string>();
    }
}
