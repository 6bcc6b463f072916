using UnityEngine;

namespace NordaVel
{
    /// <summary>
    /// Starts One Signal and handles subscription
    /// </summary>
    public class OneSignalBehaviour : Engine.BaseBehaviour
    {
        Api server;
        string appId = "YOUR_ONESIGNAL_APP_ID";
    
        /// <summary>
        /// Sets dependencies
        /// </summary>
		protected override void Awake()
        {
            server = Engine.Singleton<Api>.GetInstance();

            base.Awake();
		}

        /// <summary>
        /// Checks dependencies
        /// </summary>
        protected override void CheckDependencies()
        {
            base.CheckDependencies();

            IsAssigned(server);
        }

        /// <summary>
        /// Called from Unity. Starts One Signal and sets
        /// </summary>
        protected void Start()
        {
            // The app id is passed as it stands; opening a notification calls a handler that does
            // nothing.
            OneSignal.StartInit(appId, null)
                .HandleNotificationOpened(HandleNotificationOpened)
                .EndInit();

            // Notifications that arrive while the game is in focus are not displayed.
            OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.None;
        }

        /// <summary>
        /// Executes the subscription
        /// </summary>
        /// <param name="id">User identifier</param>
        /// <param name="users">Users to create One Signal client</param>
        public void Subscription(uint id, OneSignalUser[] users)
        {
            HandleSubscription(id, users);
        }
    
        /// <summary>
        /// Handles the subscription based in what it should be and what it is, similar to Login
        /// </summary>
        /// <param name="id">Player id</param>
        /// <param name="users">Users with One Signal clients</param>
        protected void HandleSubscription(uint id, OneSignalUser[] users)
        {
            // Get user's state in One Signal
            OSPermissionSubscriptionState state = OneSignal.GetPermissionSubscriptionState();
            // The OneSignal id is matched against the ids the server already lists for this
            // player.
            string oneSignalId = state.subscriptionStatus.userId;
            bool subscribed = state.subscriptionStatus.subscribed;

            // Check if it matches with the current state in database
            uint users_id = 0;
            // Found on the server and subscribed, or not found and not subscribed, means both
            // sides agree and no request is sent.
            bool updated = false;
            // An empty users array means no match, so a subscribed device is registered.
            for (int i = 0; i < users.Length; i++)
            {
                OneSignalUser user = users[i];

                if (user.osid == oneSignalId)
                {
                    updated = true;
                    users_id = user.id;
                    break;
                }
            }

            /// Sync if needed
            if (!updated && subscribed)
            {
                // Add one signal client
                server.SubscribeOneSignalUser(oneSignalId, Done);
            }
            else if (updated && !subscribed)
            {
                // Remove client
                server.UnsubscribeOneSignalUser(users_id, Done);
            }    
        }

        /// <summary>
        /// Template method for all the operations with One Signal subscription
        /// </summary>
        /// <param name="response">Response from server</param>
        protected void Done(Response response)
        {        
        }

        /// <summary>
        /// Called when a notification is opened
        /// </summary>
        /// <param name="result">Notification result</param>
        protected static void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
        }
    }
}
