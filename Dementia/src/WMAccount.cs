/*
 * Describes a user account's participation choice for Newtonsoft.Json under the lower-case names
 * in its attributes. The constructor turns one TAcceptType into the two flags Participating and
 * AskLater and leaves Date at DateTime.MinValue.
 */
using System;
using Newtonsoft.Json;

namespace Dementia
{
    public class WMAccount
    {
        public enum TAcceptType
        {
            ASK_LATER = 0,
            PARTICIPATING = 1,
            NEVER_ASK = 2
        }

        public WMAccount(string pAcountId, string pUsername, string pUserId, bool pIsMantelzorger, TAcceptType pAcceptType = TAcceptType.PARTICIPATING)
        {
            AccountId = pAcountId;
            UserId = pUserId;
            Username = pUsername;
            Date = DateTime.MinValue;
            // ASK_LATER sets only AskLater, and NEVER_ASK clears both flags. PARTICIPATING, or any
            // value outside the enum, falls to default and sets only Participating, so
            // (TAcceptType)5 counts as participating.
            switch (pAcceptType)
            {
                case TAcceptType.ASK_LATER:
                    AskLater = true;
                    Participating = false;
                    break;
                case TAcceptType.NEVER_ASK:
                    AskLater = false;
                    Participating = false;
                    break;
                default:
                    AskLater = false;
                    Participating = true;
                    break;
            }
            
            IsMantelzorger = pIsMantelzorger;
            
        }

        /// <summary>
        /// Id and __CreatedAt are not set by the constructor.
        /// </summary>
        public string Id { get; set; }

        [JsonProperty("__createdAt")]
        public DateTime __CreatedAt { get; set; }

        [JsonProperty("userid")]
        public string UserId { get; set; }
        [JsonProperty("username")]
        public string Username { get; set; }
        
        [JsonProperty("accountid")]
        public string AccountId { get; set; }
        
        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("participating")]
        public bool Participating { get; set; }

        [JsonProperty("asklater")]
        public bool AskLater { get; set; }

        [JsonProperty("ismantelzorger")]
        public bool IsMantelzorger { get; set; }
    }
}
