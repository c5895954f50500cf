// Stand-in for the OneSignal push SDK: keeps the handlers and tags; the host plays the push service.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the app id and handlers that EndInit stores, plus a local tag table, printing a tag only
/// when its value changes; ReceiveNotification and OpenNotification pass notifications to the
/// stored handlers.
/// </summary>
public static class OneSignal
{
    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public enum LOG_LEVEL
    {
        NONE,
        FATAL,
        ERROR,
        WARN,
        INFO,
        DEBUG,
        VERBOSE
    }

    public class Builder
    {
        internal string appId;
        internal Action<OSNotificationOpenedResult> opened;
        internal Action<OSNotification> received;

        public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
        {
            opened = handler;
            return this;
        }

        public Builder HandleNotificationReceived(Action<OSNotification> handler)
        {
            received = handler;
            return this;
        }

        /// <summary>
        /// Unlike the OneSignal SDK, which applies these options, InFocusDisplaying and Settings
        /// ignore their arguments here, and SetLogLevel does nothing.
        /// </summary>
        public Builder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            return this;
        }

        public Builder Settings(Dictionary<string, bool> settings)
        {
            return this;
        }

        public void EndInit()
        {
            AppId = appId;
            openedHandler = opened;
            receivedHandler = received;
        }
    }

    // Host/test hooks: the app id after EndInit, and the player's tags as sent.
    public static string AppId;
    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

    static Action<OSNotificationOpenedResult> openedHandler;
    static Action<OSNotification> receivedHandler;
    static readonly Dictionary<string, string> printedTags = new Dictionary<string, string>();

    public static Builder StartInit(string appId, string googleProjectNumber)
    {
        return new Builder { appId = appId };
    }

    public static void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel)
    {
    }

    // A delete followed by the same value again is not a change worth a line.
    public static void SendTag(string key, string value)
    {
        Tags[key] = value;
        string printed;
        if (!printedTags.TryGetValue(key, out printed) || printed != value)
        {
            printedTags[key] = value;
            Debug.Log("OneSignal: tag " + key + " = " + value);
        }
    }

    public static void DeleteTag(string key)
    {
        Tags.Remove(key);
    }

    // Host hooks: the push service delivers a notification, or the player opens one.
    public static void ReceiveNotification(OSNotification notification)
    {
        Debug.Log("OneSignal: notification received: " + notification.payload.title);
        receivedHandler?.Invoke(notification);
    }

    public static void OpenNotification(OSNotificationOpenedResult result)
    {
        Debug.Log("OneSignal: notification opened: " + result.notification.payload.title);
        openedHandler?.Invoke(result);
    }
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public string title;
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}
