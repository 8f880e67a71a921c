namespace Dementia
{
    /// <summary>
    /// Settings for the patient app. The caregiver app has its own class with the same name in
    /// another namespace.
    /// </summary>
    public class RxConstants
    {
        // Notification Hub Sender ID
        public const string SenderID = "YOUR_SENDER_ID";
        //Azure names for the notificationhub
        public const string ListenConnectionString =  "Endpoint=sb://hubspace.servicebus.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_LISTEN_ACCESS_KEY";
        public const string NotificationHubName = "YOUR_NOTIFICATION_HUB_NAME";
        /// <summary>
        /// Differs from the caregiver app's URL, so each app talks to its own mobile service.
        /// </summary>
        public const string applicationURL = "https://mobileservice-one.example/";
        public const string applicationKey = "YOUR_APPLICATION_KEY";
        /// <summary>  
        /// Name of our SQLite database.   
        /// </summary>  
        public const string localDbPath = "localstore.db";
        /// <summary>
        /// Defined only for this app; the caregiver settings have no such length.
        /// </summary>
        public const int CouplingStringLength = 10;
    }
}
