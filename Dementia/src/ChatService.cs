/*
 * Reads and writes Chat rows in an Azure Mobile Services table for conversations between two user
 * ids. Every data method builds its own MobileServiceClient from Constants.ApplicationURL and the
 * current ZumoAuthHeaderHandler, so no client is kept between calls. Queries match a pair of ids
 * in one direction (FromId to ToId) or in both, and the counting and unread methods also require
 * Status to equal ChatConstants.StatusMessage. Several methods skip rows flagged Deleted. New
 * chats go in through SendChat, status changes through UpdateChat, and DestroyChat marks a row
 * deleted instead of removing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading.Tasks;

using Microsoft.WindowsAzure.MobileServices;
using System.Linq.Expressions;

namespace Dementia
{
    public class ChatService
    {
        private static ChatService instance = null;
        public ChatService() { }
        /// <summary>
        /// Creates one shared ChatService on first read and returns that same object afterwards;
        /// the public constructor still allows separate instances.
        /// </summary>
        public static ChatService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ChatService();
                }

                return instance;
            }
        }

        /// <summary>
        /// True when pUserId equals either the sender id or the recipient id, using ordinal string
        /// equality; a null chat gives false rather than throwing.
        /// </summary>
        public bool IsFromOrToUserId(Chat pChat, string pUserId)
        {
            if (pChat == null)
            {
                return false;
            }

            else if (pChat.FromId == pUserId)
            {
                return true;
            }
            else if (pChat.ToId == pUserId)
            {
                return true;
            }

            return false;
        }


        private static bool __HasCalledUnreadChat = false;

        /// <summary>
        /// Passing true for pBidirectional means it counts only non-deleted chats still in
        /// ChatConstants.StatusMessage status, not every message.
        /// </summary>
        public Task<int> CountChatMessages(string pOriginStr, string pFromId, string pToId)
        {
            // The messages both ways between the two users.
            return CountChatsUnread(pOriginStr, pFromId, pToId, true);
        }

        /// <summary>
        /// Counts chats addressed to pToId from any sender that are not deleted and have Status
        /// equal to ChatConstants.StatusMessage. The matching rows are fetched to the client and
        /// counted there with Count().
        /// </summary>
        public async Task<int> CountChatUnreadMessages(string pOriginStr, string pToId)
        {

            MobileServiceClient lClient = new MobileServiceClient(Constants.ApplicationURL, AzureCustomAuth.Handlers.ZumoAuthHeaderHandler.Current);
            IMobileServiceTableQuery<Chat> lQuery = lClient.GetTable<Chat>().Where(x => x.Deleted == false);

            var lChats = await lQuery.Where(lChat => (lChat.ToId == pToId) && (ChatConstants.StatusMessage == lChat.Status)).ToEnumerableAsync();

            return lChats.Count();
        }

        /// <summary>
        /// With pBidirectional false, the default, only chats from pFromId to pToId count; with
        /// true, chats pToId sent back to pFromId are added. For example, 2 matching chats from A
        /// to B and 3 from B to A give 2 for (A, B) and 5 with pBidirectional true.
        /// </summary>
        public async Task<int> CountChatsUnread(string pOriginStr, string pFromId, string pToId, bool pBidirectional = false)
        {

            MobileServiceClient lClient = new MobileServiceClient(Constants.ApplicationURL, AzureCustomAuth.Handlers.ZumoAuthHeaderHandler.Current);
            IMobileServiceTableQuery<Chat> lQuery = lClient.GetTable<Chat>().Where(x => x.Deleted == false);

            if (pBidirectional)
            {
                
                var lChats = await lQuery.Where(lChat => (lChat.FromId == pFromId && lChat.ToId == pToId && ChatConstants.StatusMessage == lChat.Status) || (lChat.FromId == pToId && lChat.ToId == pFromId && ChatConstants.StatusMessage == lChat.Status)).ToEnumerableAsync();
                
                return lChats.Count();
            }

            else
            {
                var lChats = await lQuery.Where(lChat => (lChat.FromId == pFromId && lChat.ToId == pToId && ChatConstants.StatusMessage == lChat.Status)).ToEnumerableAsync();
                
                return lChats.Count();
            }
        }

        /// <summary>
        /// Returns the whole conversation in both directions, newest first by Sent, with no
        /// condition on Deleted or Status; GetChats(pFromId, pToId) reverses this list.
        /// </summary>
        public async Task<List<Chat>> GetChats(string pOriginStr, string pFromId, string pToId)
        {
            MobileServiceClient lClient = new MobileServiceClient(Constants.ApplicationURL, AzureCustomAuth.Handlers.ZumoAuthHeaderHandler.Current);
            IMobileServiceTable<Chat> lQuery = lClient.GetTable<Chat>();

            List<Chat> lChats = await lQuery.Where(lChat => (lChat.FromId == pFromId && lChat.ToId == pToId) || (lChat.FromId == pToId && lChat.ToId == pFromId)).OrderByDescending(lChat => lChat.Sent).ToListAsync();

            return lChats;
        }

        public async Task<List<Chat>> GetChats(string pOriginStr, string pFromId, string pToId, int pSkip)
        {
            MobileServiceClient lClient = new MobileServiceClient(Constants.ApplicationURL, AzureCustomAuth.Handlers.ZumoAuthHeaderHandler.Current);
            IMobileServiceTable<Chat> lQuery = lClient.GetTable<Chat>();
            var lReturn = await lQuery.Where(lChat => (lChat.FromId == pFromId && lChat.ToId == pToId) || (lChat.FromId == pToId && lChat.ToId == pFromId)).OrderByDescending(lChat => lChat.Sent).ToListAsync();

            // Pages on the client after loading the full conversation. pSkip 0 gives the 10 newest
            // chats, pSkip 10 the 11th to 20th newest, and a pSkip past the end gives an empty
            // list.
            List<Chat> lChats = lReturn.OrderByDescending(lChat => lChat.Sent).Skip(pSkip).Take(10).ToList();

            return lChats;
        }

        /// <summary>
        /// The conversation between the two ids, oldest first: ContactPage shows it in this order
        /// and takes the chats not yet in its own list as the new ones.
        /// </summary>
        public async Task<List<Chat>> GetChats(string pFromId, string pToId)
        {
            // The list comes back newest first, so the in-place Reverse is what turns it into
            // oldest first.
            List<Chat> lChats = await GetChats(string.Empty, pFromId, pToId);
            lChats.Reverse();

            return lChats;
        }

        /// <summary>
        /// The number of unread chats from pFromId to pToId.
        /// </summary>
        public Task<int> GetUnreadChats(string pFromId, string pToId)
        {
            return CountChatsUnread(string.Empty, pFromId, pToId);
        }

        /// <summary>
        /// The latest pCount chats between the two ids that are not deleted, oldest first.
        /// </summary>
        public async Task<List<Chat>> GetLatestConversation(string pFromId, string pToId, int pCount)
        {
            MobileServiceClient lClient = new MobileServiceClient(Constants.ApplicationURL, AzureCustomAuth.Handlers.ZumoAuthHeaderHandler.Current);
            // Ordering newest first before Take lets the server pick the latest pCount rows, and
            // Reverse then restores time order. With chats sent at t1 to t5 and pCount 3, the
            // server returns t5, t4, t3 and the method returns t3, t4, t5.
            List<Chat> lChats = await lClient.GetTable<Chat>().Where(lChat => lChat.Deleted == false && ((lChat.FromId == pFromId && lChat.ToId == pToId) || (lChat.FromId == pToId && lChat.ToId == pFromId))).OrderByDescending(lChat => lChat.Sent).Take(pCount).ToListAsync();
            lChats.Reverse();

            return lChats;
        }

        /// <summary>
        /// The latest pCount unread chats from pFromId to pToId that are not deleted, oldest first.
        /// </summary>
        public async Task<List<Chat>> GetLatestConversationUnread(string pFromId, string pToId, int pCount)
        {
            MobileServiceClient lClient = new MobileServiceClient(Constants.ApplicationURL, AzureCustomAuth.Handlers.ZumoAuthHeaderHandler.Current);
            // Uses the same newest-first Take then Reverse as GetLatestConversation, but in one
            // direction only and limited to chats in ChatConstants.StatusMessage status.
            List<Chat> lChats = await lClient.GetTable<Chat>().Where(lChat => lChat.Deleted == false && lChat.FromId == pFromId && lChat.ToId == pToId && ChatConstants.StatusMessage == lChat.Status).OrderByDescending(lChat => lChat.Sent).Take(pCount).ToListAsync();
            lChats.Reverse();

            return lChats;
        }

        /// <summary>
        /// Returns pages of at most 10 chats in StatusMessage status, newest first, in one
        /// direction unless pBidirectional is true. It fetches all matching rows before applying
        /// pSkip on the client and does not check Deleted.
        /// </summary>
        public async Task<List<Chat>> GetChatsUnread(string pOriginStr, string pFromId, string pToId, int pSkip, bool pBidirectional = false)
        {

            MobileServiceClient lClient = new MobileServiceClient(Constants.ApplicationURL, AzureCustomAuth.Handlers.ZumoAuthHeaderHandler.Current);
            IMobileServiceTable<Chat> lQuery = lClient.GetTable<Chat>();

            if (pBidirectional)
            {
                var lReturn = await lQuery.Where(lChat => (lChat.FromId == pFromId && lChat.ToId == pToId && ChatConstants.StatusMessage == lChat.Status) || (lChat.FromId == pToId && lChat.ToId == pFromId && ChatConstants.StatusMessage == lChat.Status)).OrderByDescending(lChat => lChat.Sent).ToListAsync();

                List<Chat> lChats = lReturn.OrderByDescending(lChat => lChat.Sent).Skip(pSkip).Take(10).ToList();

                return lChats;
            }

            else
            {
                var lReturn = await lQuery.Where(lChat => (lChat.FromId == pFromId && lChat.ToId == pToId && ChatConstants.StatusMessage == lChat.Status)).OrderByDescending(lChat => lChat.Sent).ToListAsync();

                List<Chat> lChats = lReturn.OrderByDescending(lChat => lChat.Sent).Skip(pSkip).Take(10).ToList();
               
                return lChats;
            }
        }

        /// <summary>
        /// Fills only the ids, display names and message text; other Chat fields keep whatever
        /// values a new Chat has. The object passed to InsertAsync is the one returned.
        /// </summary>
        public async Task<Chat> SendChat(string pFromId, string pFromStr, string pToId, string pToStr, string pMessageStr)
        {
            MobileServiceClient lClient = new MobileServiceClient(Constants.ApplicationURL, AzureCustomAuth.Handlers.ZumoAuthHeaderHandler.Current);
            IMobileServiceTable<Chat> lChatTable = lClient.GetTable<Chat>();

            var lChat = new Chat();
            lChat.FromStr = pFromStr;
            lChat.FromId = pFromId;
            lChat.ToStr = pToStr;
            lChat.ToId = pToId;
            lChat.MessageStr = pMessageStr;

            await lChatTable.InsertAsync(lChat);

            return lChat;
        }

        /// <summary>
        /// Loads the chat by id first, because UpdateChat takes a whole Chat object and writes all
        /// of it back.
        /// </summary>
        public async Task UpdateChatStatus(string pId, int pStatus)
        {
            MobileServiceClient lClient = new MobileServiceClient(Constants.ApplicationURL, AzureCustomAuth.Handlers.ZumoAuthHeaderHandler.Current);

            Chat lChat = await lClient.GetTable<Chat>().LookupAsync(pId);

            await UpdateChat(lChat, pStatus);
        }

        public async Task UpdateChat(Chat pChat, int pStatus)
        {
            MobileServiceClient lClient = new MobileServiceClient(Constants.ApplicationURL, AzureCustomAuth.Handlers.ZumoAuthHeaderHandler.Current);

            // Status is set on the caller's object before the server call, so that object keeps
            // the new value even if UpdateAsync fails.
            pChat.Status = pStatus;

            await lClient.GetTable<Chat>().UpdateAsync(pChat);
        }

        public async Task DestroyChat(Chat pChat)
        {
            MobileServiceClient lClient = new MobileServiceClient(Constants.ApplicationURL, AzureCustomAuth.Handlers.ZumoAuthHeaderHandler.Current);

            // This is a soft delete: the row stays in the table with Deleted true. The counting
            // and GetLatestConversation queries filter it out, while GetChats and GetChatsUnread
            // still return it.
            pChat.Deleted = true;

            await lClient.GetTable<Chat>().UpdateAsync(pChat);
        }
    }
}
