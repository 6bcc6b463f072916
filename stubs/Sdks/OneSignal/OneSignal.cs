// Stand-in for the OneSignal push SDK (OneSignal): init builder and a subscription state with the device's id kept in persistentDataPath/onesignal-id.
using System;
using System.IO;
using UnityEngine;

public class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;

    static string userId
    {
        get
        {
            var file = Path.Combine(Application.persistentDataPath, "onesignal-id");
            if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString());
            return File.ReadAllText(file);
        }
    }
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
