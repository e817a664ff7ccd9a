// Stand-in for Plugin.FirebasePushNotification, which no registry serves here: the push service's
// token, topic subscriptions and messages, driven by the platform's typed commands. As on a phone,
// the device keeps its token, and the push service the device's topics, from one start to the next.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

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
        static readonly string StateFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FirebasePushNotification", "state.json");

        readonly State state = File.Exists(StateFile)
            ? JsonConvert.DeserializeObject<State>(File.ReadAllText(StateFile))
            : new State { Token = Guid.NewGuid().ToString("N") };

        public string Token => state.Token;

        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;

        public void Subscribe(string topic)
        {
            lock (state) state.Topics.Add(topic);
            Save();
            Console.WriteLine("[push] subscribed to " + topic);
        }

        /// <summary>As the push service does: a message sent to a topic reaches its subscribers.</summary>
        public bool Deliver(string topic, string title, string body)
        {
            lock (state) if (!state.Topics.Contains(topic)) return false;
            OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(
                new Dictionary<string, object> { ["title"] = title, ["body"] = body }));
            return true;
        }

        /// <summary>As the push service does: issues a new token and tells the app.</summary>
        public string RefreshToken()
        {
            state.Token = Guid.NewGuid().ToString("N");
            Save();
            OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(Token));
            return Token;
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StateFile));
            lock (state) File.WriteAllText(StateFile, JsonConvert.SerializeObject(state));
        }

        class State
        {
            public string Token { get; set; }
            public HashSet<string> Topics { get; set; } = new HashSet<string>();
        }
    }

    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationManager Current { get; } = new FirebasePushNotificationManager();
    }
}
