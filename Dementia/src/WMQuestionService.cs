/*
 * Reads WMQuestion rows from an Azure Mobile Services table and keeps them in memory, grouped by
 * lowercased question type. Find and FindSlow search only that in-memory store, so they return
 * nothing for a type until LoadByType has filled it. Load goes to the server by id every time and
 * neither reads nor fills the store. SendAnswer builds a WMAnswer from a finished user task and
 * the current exercise, inserts it, and returns null if anything fails.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using Dementia.AzureCustomAuth.Handlers;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Net.Http;
using System.Collections.Generic;
using Newtonsoft.Json;
using Akavache;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Dementia
{
    public class WMQuestionService
    {
        /// <summary>
        /// Created on the first read of Instance; the public constructor can still make separate
        /// instances with their own stores.
        /// </summary>
        static WMQuestionService instance;

        /// <summary>
        /// Key is the lowercased type; an entry is reused until LoadByType is called with pForce
        /// set.
        /// </summary>
        public Dictionary<string, List<WMQuestion>> QuestionsDb = new Dictionary<string, List<WMQuestion>>();

        public WMQuestionService()
        {
        }

        public static WMQuestionService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WMQuestionService();
                }
                return instance;
            }
        }

        public async Task<List<WMQuestion>> LoadByType(string pType, bool pForce = false)
        {
            Debug.WriteLine(String.Format("[LoadByType] ....pType: {0}, pForce: {1}", pType, pForce));

            // Lowercasing lets "Memory" and "memory" share one entry, though the server query
            // below still filters on pType as given.
            var ltType = pType.ToLower();

            // Dropping the entry makes the ContainsKey test fail, which forces a fresh server
            // read.
            if (pForce)
            {
                QuestionsDb.Remove(ltType);
            }

            // A client is built on every call, even when the result then comes from memory.
            var _zumoAuthHeaderHandler = new ZumoAuthHeaderHandler();
            MobileServiceClient client = new MobileServiceClient(AppSettings.SnapShot, _zumoAuthHeaderHandler);
            IMobileServiceTable<WMQuestion> productTable = client.GetTable<WMQuestion>();

            if (!QuestionsDb.ContainsKey(ltType))
            {
                Debug.WriteLine("[LoadByType] ....Not in memory. Reading from db.");
                // An empty result is stored too, so later calls return the empty list without a
                // server read until forced.
                var lQuestions = await productTable.Where(x => x.QType == pType).ToListAsync();
                QuestionsDb[ltType] = lQuestions;
                return lQuestions;
            }
            else
            {
                var lQs = QuestionsDb[ltType];
                Debug.WriteLine("[LoadByType] ....Fetch from memory: " + ltType + " | " + lQs.Count);
                return lQs;
            }
        }

        public async Task<WMQuestion> Load(string pId, bool pForce = false)
        {
            Debug.WriteLine(String.Format("[LoadById] ....pId: {0}, pForce: {1}", pId, pForce));
            var _zumoAuthHeaderHandler = new ZumoAuthHeaderHandler();
            MobileServiceClient client = new MobileServiceClient(AppSettings.SnapShot, _zumoAuthHeaderHandler);
            IMobileServiceTable<WMQuestion> productTable = client.GetTable<WMQuestion>();
            // pForce has no effect here; this always queries the server.
            var lQuestions = await productTable.Where(x => x.Id == pId).ToListAsync();
            // Returns the first match, or null when the id is not found.
            var lRetVal = lQuestions.Count >= 1 ? lQuestions[0] : null;
            return lRetVal;
        }

        public WMQuestion Find(string pType, string pId)
        {
            Debug.WriteLine(String.Format("[Find] ....pId: {0} PType: {1}", pId, pType));
            WMQuestion retVal = null;

            // Uses the same lowercase key as LoadByType; a type never loaded gives null.
            var lType = pType.ToLower();

            if (QuestionsDb.ContainsKey(lType))
            {
                foreach (var lQ in QuestionsDb[lType])
                {
                    if (lQ.Id == pId)
                    {
                        return lQ;
                    }
                }
            }
            return retVal;
        }

        public WMQuestion FindSlow(string pId)
        {
            Debug.WriteLine("[Find] ....pId: " + pId);
            WMQuestion retVal = null;

            // Searches every cached type in dictionary order and returns the first question with
            // that id.
            foreach (var lAll in QuestionsDb)
            {
                foreach (var lQ in lAll.Value)
                {
                    if (lQ.Id == pId)
                    {
                        retVal = lQ;
                        return retVal;
                    }
                }
            }
            return retVal;
        }

        public async Task<WMAnswer> SendAnswer(WMUserTask pWMUsertask) // DM_Answer
        {
            bool completed = false;
            Debug.WriteLine("DM_SendAnswer...." + pWMUsertask.ToString());
            var lAnswer = new WMAnswer();
            try
            {
                var _zumoAuthHeaderHandler = new ZumoAuthHeaderHandler();
                var client = new MobileServiceClient(AppSettings.SnapShot, _zumoAuthHeaderHandler);
                
                IMobileServiceTable<WMAnswer> answerTable = client.GetTable<WMAnswer>();

                // If CurrentExercise is null, the exception is caught below and the method returns
                // null.
                lAnswer.Name = GeneralService.Instance.CurrentExercise.Name;
                lAnswer.UsertaskId = pWMUsertask.Id;
                // Appending an empty string turns Result into text; a null Result becomes an empty
                // string.
                lAnswer.Result = pWMUsertask.Result + "";
                lAnswer.ExerciseId = pWMUsertask.ExerciseId;
                lAnswer.QuestionId = pWMUsertask.QuestionId;
                // Started is read as ticks; a task started 90.7 seconds ago gives 90.7, which the
                // cast truncates to 90. The result only makes sense if Started also came from
                // DateTime.Now ticks.
                lAnswer.Duration = (int)TimeSpan.FromTicks(DateTime.Now.Ticks - pWMUsertask.Started).TotalSeconds;
                lAnswer.UserId = "tester1";
                lAnswer.Timestamp = DateTime.Now.Ticks;

                await answerTable.InsertAsync(lAnswer);
                Debug.WriteLine("DM_SendAnswer.Added item...." + lAnswer.ToString());
            }
            catch (Exception exc)
            {
                // Failures are only logged, and null is returned, so callers can tell that the
                // answer was not stored.
                Debug.WriteLine("DM_SendAnswer Error adding item: " + exc.Message);
                lAnswer = null;
            }
            return lAnswer;
        } // DM_Answer
    }
}
