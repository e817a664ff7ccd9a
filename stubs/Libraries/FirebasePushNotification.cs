// Stand-in for Plugin.FirebasePushNotification, which no registry serves here: the push service's
// token, topic subscriptions and messages, driven by the platform's typed commands.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public string Token { get; }

        public FirebasePushNotificationTokenEventArgs(string token) { Token = token; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public IDictionary<string, object> Data { get; }

        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data) { Data = data; }
    }

    public class FirebasePushNotificationManager
    {
        readonly HashSet<string> topics = new HashSet<string>();

        public string Token { get; private set; } = Guid.NewGuid().ToString("N");

        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;

        public void Subscribe(string topic)
        {
            lock (topics) topics.Add(topic);
        }

        /// <summary>As the push service does: a message sent to a topic reaches its subscribers.</summary>
        public bool Deliver(string topic, string title, string body)
        {
            lock (topics) if (!topics.Contains(topic)) return false;
            OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(
                new Dictionary<string, object> { ["title"] = title, ["body"] = body }));
            return true;
        }

        /// <summary>As the push service does: issues a new token and tells the app.</summary>
        public string RefreshToken()
        {
            Token = Guid.NewGuid().ToString("N");
            OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(Token));
            return Token;
        }
    }

    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationManager Current { get; } = new FirebasePushNotificationManager();
    }
}
