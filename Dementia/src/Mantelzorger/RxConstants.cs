namespace Dementia.Mantelzorger
{
    /// <summary>
    /// Caregiver app settings. They mirror the patient app's, but applicationURL differs.
    /// </summary>
    public class RxConstants
    {
        // Notification Hub Sender ID
        public const string SenderID = "YOUR_SENDER_ID";
        //Azure names for the notificationhub
        public const string ListenConnectionString =  "Endpoint=sb://hubspace.servicebus.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_LISTEN_ACCESS_KEY";
        /// <summary>
        /// Both apps use the same local database file name, each inside its own app storage.
        /// </summary>
        public const string NotificationHubName = "YOUR_NOTIFICATION_HUB_NAME";
        public const string applicationURL = "https://mobileservice-two.example/";
        public const string applicationKey = "YOUR_APPLICATION_KEY";
        /// <summary>  
        /// Name of our SQLite database.   
        /// </summary>  
        public const string localDbPath = "localstore.db";
    }
}
