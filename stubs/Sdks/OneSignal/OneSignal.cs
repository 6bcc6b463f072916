// Stand-in for the OneSignal push SDK (OneSignal): init builder and a subscription state whose id is the device's id, so it is kept across starts.
using UnityEngine;

public class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;

    static string userId => SystemInfo.deviceUniqueIdentifier;
    static bool subscribed;

    public static UnityBuilder StartInit(string appId, string googleProjectNumber)
    {
        return new UnityBuilder { appId = appId };
    }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
    {
        return new OSPermissionSubscriptionState { subscriptionStatus = new OSSubscriptionState { userId = userId, subscribed = subscribed } };
    }

    public class UnityBuilder
    {
        internal string appId;
        NotificationOpened opened;

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            opened = handler;
            return this;
        }

        public void EndInit()
        {
            subscribed = true;
            Debug.Log("OneSignal: initialized app " + appId + ", user " + userId + (opened != null ? ", open handler set" : ""));
        }
    }
}

public class OSNotificationOpenedResult { }

public class OSSubscriptionState
{
    public string userId;
    public bool subscribed;
}

public class OSPermissionSubscriptionState
{
    public OSSubscriptionState subscriptionStatus;
}
