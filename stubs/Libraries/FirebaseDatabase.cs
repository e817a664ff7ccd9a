// Stand-in for FirebaseDatabase.net, which no registry serves here: a node read once over the
// Realtime Database's REST form, {url}{name}/.json, each child key with its object.
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Firebase.Database.Query;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class FirebaseObject<T>
    {
        public string Key { get; }
        public T Object { get; }

        public FirebaseObject(string key, T obj) { Key = key; Object = obj; }
    }

    public class FirebaseClient
    {
        readonly string baseUrl;

        public FirebaseClient(string baseUrl) { this.baseUrl = baseUrl; }

        public ChildQuery Child(string name) { return new ChildQuery(baseUrl + name + "/"); }
    }
}

namespace Firebase.Database.Query
{
    public class ChildQuery
    {
        static readonly HttpClient client = new HttpClient();
        readonly string url;

        public ChildQuery(string url) { this.url = url; }

        public async Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsync<T>()
        {
            var response = await client.GetAsync(url + ".json");
            // A failing status throws HttpRequestException here, where FirebaseDatabase.net throws
            // FirebaseException.
            response.EnsureSuccessStatusCode();
            var node = JToken.Parse(await response.Content.ReadAsStringAsync()) as JObject;
            return node == null ? new List<FirebaseObject<T>>()
                : node.Properties().Select(p => new FirebaseObject<T>(p.Name, p.Value.ToObject<T>())).ToList();
        }
    }
}
