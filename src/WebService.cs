/*
 * Wraps calls to one HTTP service: each method builds a URL from SERVER_ADDRESS plus an endpoint
 * name, sends either a GET with a query value or a POST with a JSON body, and reads the reply as
 * text. The list-returning methods share one convention for replies. A body of exactly EMPTY,
 * INVALID_FATHER or NO_STUDENTS becomes a one-item list whose item is built from that word. A
 * successful reply is deserialized from JSON, and any other reply is wrapped as a one-item list
 * like the status words. Login is the only method that touches shared state, storing the signed-in
 * user in App.Father and failure text in error.
 */
using CalneRix.StudentView;
using CalneRix.Models;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CalneRix.SupervisorView;

namespace CalneRix
{
    /// <summary>
    /// Instances hold no state of their own. Every request creates its own HttpClient with a
    /// 30-second timeout, so the methods can be called on any instance in any order.
    /// </summary>
    public class WebService
    {
        /// <summary>
        /// Base address for every endpoint. It ends in a slash because endpoint names and query
        /// strings are appended by plain concatenation, e.g. SERVER_ADDRESS + "Login".
        /// </summary>
        public static string SERVER_ADDRESS = "https://203.0.113.10:82/Service1.svc/";
        public static string CONNECTIVITY_ADDRESS = "https://www.google.com";
        public static string FIREBASE_ADDRESS = "https://your-project-id-default-rtdb.firebaseio.com/";
        /// <summary>
        /// Message of the last exception caught by Login. Being static, it is shared by all
        /// instances, and each failed login overwrites it. The other methods never set it, and a
        /// successful login does not clear it.
        /// </summary>
        public static string error = "";
        /// <summary>
        /// Signs a father in and returns his students. The result has three shapes: null when
        /// anything throws (network failure, timeout, malformed JSON), a one-item list holding a
        /// status word or the raw reply, or the deserialized student list.
        /// </summary>
        public async Task<ObservableCollection<Student>> Login(string username, string password)
        {
            try
            {
                User user = new User();
                user.Father_ID = username;
                user.Father_Pass = password;
                // The push token from the Firebase plugin is sent with the credentials, so the
                // server receives the device's current token on each login.
                user.Token = CrossFirebasePushNotification.Current.Token;

                var uri = new Uri(SERVER_ADDRESS + "Login");
                var jsonData = JsonConvert.SerializeObject(user);
                var client = new HttpClient();
                // A request that runs past 30 seconds is cancelled, and the resulting exception
                // lands in the catch, which returns null.
                client.Timeout = TimeSpan.FromSeconds(30);
                var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                var response = await client.PostAsync(uri, content);
                string result = await response.Content.ReadAsStringAsync();
                // The status words are checked before the HTTP status code, so they are recognised
                // whatever status the server sent. The match is exact and case-sensitive, so a
                // body such as "empty" or a JSON-quoted "EMPTY" falls through to the later
                // branches.
                if (result.Equals("EMPTY"))
                {
                    result = "EMPTY";
                    ObservableCollection<Student> list = new ObservableCollection<Student>();
                    list.Add(new Student(result));
                    return list;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    result = "INVALID_FATHER";
                    ObservableCollection<Student> list = new ObservableCollection<Student>();
                    list.Add(new Student(result));
                    return list;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    result = "NO_STUDENTS";
                    ObservableCollection<Student> list = new ObservableCollection<Student>();
                    list.Add(new Student(result));
                    return list;
                }
                else if (response.IsSuccessStatusCode)
                {

                    // The body must be a JSON array of students. Any other JSON shape throws
                    // during deserialization and ends in the catch with null.
                    ObservableCollection<Student> list = JsonConvert.DeserializeObject<ObservableCollection<Student>>(await response.Content.ReadAsStringAsync());
                    // App.Father is assigned before the list is indexed. If the server returns an
                    // empty array, list[0] throws and the catch records the message in error and
                    // returns null, but App.Father still holds this user.
                    App.Father = user;

                    // The father number is taken from the first student rather than from the
                    // username typed in, so later requests that use fatherNo carry the server's
                    // value.
                    App.Father.fatherNo = list[0].Father_ID;
                    return list;
                }
                // Any other reply, such as an error page with a non-success status, is passed back
                // as a single Student built from the raw body, so the caller sees the text instead
                // of null.
                ObservableCollection<Student> unexpected = new ObservableCollection<Student>();
                unexpected.Add(new Student(result));
                return unexpected;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Fetches notes for one student identified by mono, using the same reply convention as
        /// Login but without touching App or error. Any exception, including a timeout, returns
        /// null and keeps no message.
        /// </summary>
        public async Task<List<Supervisor>> GetSupervisorNotes(string mono)
        {
            try
            {
                // mono goes into the query string exactly as passed; the method does no escaping
                // of its own.
                var uri = new Uri(SERVER_ADDRESS + "GetSupervisorNotes/?mono=" + mono);
                var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(30);
                var response = await client.GetAsync(uri);
                string result = await response.Content.ReadAsStringAsync();
                if (result.Equals("EMPTY"))
                {
                    result = "EMPTY";
                    List<Supervisor> list = new List<Supervisor>();
                    list.Add(new Supervisor(result));
                    return list;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    result = "INVALID_FATHER";
                    List<Supervisor> list = new List<Supervisor>();
                    list.Add(new Supervisor(result));
                    return list;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    result = "NO_STUDENTS";
                    List<Supervisor> list = new List<Supervisor>();
                    list.Add(new Supervisor(result));
                    return list;
                }
                else if (response.IsSuccessStatusCode)
                {
                    List<Supervisor> list = JsonConvert.DeserializeObject<List<Supervisor>>(await response.Content.ReadAsStringAsync());
                    return list;
                }
                // A non-success status with a body that is not one of the status words becomes a
                // one-item list holding that body.
                List<Supervisor> unexpected = new List<Supervisor>();
                unexpected.Add(new Supervisor(result));
                return unexpected;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Same request and reply handling as GetSupervisorNotes, against the attendance endpoint,
        /// with each status word or unexpected body wrapped in an Absence.
        /// </summary>
        public async Task<List<Absence>> GetStudentAttendance(string mono)
        {
            try
            {
                var uri = new Uri(SERVER_ADDRESS + "GetStudentAttendance/?mono=" + mono);
                var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(30);
                var response = await client.GetAsync(uri);
                string result = await response.Content.ReadAsStringAsync();
                if (result.Equals("EMPTY"))
                {
                    result = "EMPTY";
                    List<Absence> list = new List<Absence>();
                    list.Add(new Absence(result));
                    return list;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    result = "INVALID_FATHER";
                    List<Absence> list = new List<Absence>();
                    list.Add(new Absence(result));
                    return list;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    result = "NO_STUDENTS";
                    List<Absence> list = new List<Absence>();
                    list.Add(new Absence(result));
                    return list;
                }
                else if (response.IsSuccessStatusCode)
                {
                    List<Absence> list = JsonConvert.DeserializeObject<List<Absence>>(await response.Content.ReadAsStringAsync());
                    return list;
                }
                List<Absence> unexpected = new List<Absence>();
                unexpected.Add(new Absence(result));
                return unexpected;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Calls the GetStudentReceipts endpoint for one student. Replies are handled as in the
        /// other fetch methods, with status words wrapped in a Receipt.
        /// </summary>
        public async Task<List<Receipt>> GetStudentReceips(string mono)
        {
            try
            {
                var uri = new Uri(SERVER_ADDRESS + "GetStudentReceipts/?mono=" + mono);
                var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(30);
                var response = await client.GetAsync(uri);
                string result = await response.Content.ReadAsStringAsync();
                if (result.Equals("EMPTY"))
                {
                    result = "EMPTY";
                    List<Receipt> list = new List<Receipt>();
                    list.Add(new Receipt(result));
                    return list;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    result = "INVALID_FATHER";
                    List<Receipt> list = new List<Receipt>();
                    list.Add(new Receipt(result));
                    return list;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    result = "NO_STUDENTS";
                    List<Receipt> list = new List<Receipt>();
                    list.Add(new Receipt(result));
                    return list;
                }
                else if (response.IsSuccessStatusCode)
                {
                    List<Receipt> list = JsonConvert.DeserializeObject<List<Receipt>>(await response.Content.ReadAsStringAsync());
                    return list;
                }
                List<Receipt> unexpected = new List<Receipt>();
                unexpected.Add(new Receipt(result));
                return unexpected;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Fetches marks for one student, following the same convention: null on any exception, a
        /// one-item list of Mark for a status word or unexpected body, otherwise the deserialized
        /// list.
        /// </summary>
        public async Task<List<Mark>> GetStudentMarks(string mono)
        {
            try
            {
                var uri = new Uri(SERVER_ADDRESS + "GetStudentMarks/?mono=" + mono);
                var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(30);
                var response = await client.GetAsync(uri);
                string result = await response.Content.ReadAsStringAsync();
                if (result.Equals("EMPTY"))
                {
                    result = "EMPTY";
                    List<Mark> list = new List<Mark>();
                    list.Add(new Mark(result));
                    return list;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    result = "INVALID_FATHER";
                    List<Mark> list = new List<Mark>();
                    list.Add(new Mark(result));
                    return list;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    result = "NO_STUDENTS";
                    List<Mark> list = new List<Mark>();
                    list.Add(new Mark(result));
                    return list;
                }
                else if (response.IsSuccessStatusCode)
                {
                    List<Mark> list = JsonConvert.DeserializeObject<List<Mark>>(await response.Content.ReadAsStringAsync());
                    return list;
                }
                List<Mark> unexpected = new List<Mark>();
                unexpected.Add(new Mark(result));
                return unexpected;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Synchronous counterpart of the fetch methods. It waits on each task with .Result,
        /// blocking the calling thread until the reply arrives or the 30-second timeout passes.
        /// Exceptions raised while waiting, which .Result wraps in an AggregateException, are
        /// caught like any other and give null.
        /// </summary>
        public List<BackgroundData> CheckNewData(String monos)
        {
            try
            {
                // monos is sent as the students query value unchanged; no splitting, joining or
                // escaping happens here.
                var uri = new Uri(SERVER_ADDRESS + "CheckNewData/?students=" + monos);
                var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(30);
                var response = client.GetAsync(uri).Result;
                var result = response.Content.ReadAsStringAsync().Result;
                if (result.Equals("EMPTY"))
                {
                    List<BackgroundData> list = new List<BackgroundData>();
                    list.Add(new BackgroundData("EMPTY"));
                    return list;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    List<BackgroundData> list = new List<BackgroundData>();
                    list.Add(new BackgroundData("INVALID_FATHER"));
                    return list;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    List<BackgroundData> list = new List<BackgroundData>();
                    list.Add(new BackgroundData("NO_STUDENTS"));
                    return list;
                }
                else if (response.IsSuccessStatusCode)
                {
                    // On success the body is parsed as a JSON array of BackgroundData. An empty
                    // array yields an empty list rather than a status item.
                    List<BackgroundData> list = JsonConvert.DeserializeObject<List<BackgroundData>>(response.Content.ReadAsStringAsync().Result);
                    return list;
                }
                List<BackgroundData> unexpected = new List<BackgroundData>();
                unexpected.Add(new BackgroundData(result));
                return unexpected;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Sends a new password for the father numbered id and returns the server's reply text.
        /// Every branch returns the body unchanged, so the status-word checks do not alter the
        /// result. A thrown exception returns its message instead, so callers get a string in every
        /// case and cannot tell a server reply from a local failure by type alone.
        /// </summary>
        public async Task<string> ChangeUserPassword(String id, String password)
        {
            try
            {
                // The payload here is a Father rather than a User, with the number in father_no.
                // The JSON property names therefore follow the Father members.
                Father father = new Father();
                father.father_no = id;
                father.Father_Pass = password;

                var uri = new Uri(SERVER_ADDRESS + "ChangeUserPassword");
                var jsonData = JsonConvert.SerializeObject(father);
                var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(30);
                var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                var response = await client.PostAsync(uri, content);
                string result = await response.Content.ReadAsStringAsync();
                if (result.Equals("EMPTY"))
                {
                    result = "EMPTY";
                    return result;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    result = "INVALID_FATHER";
                    return result;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    result = "NO_STUDENTS";
                    return result;
                }
                else if (response.IsSuccessStatusCode)
                {

                    return result;
                }
                return result;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Registers a push token for a father. The reply body is returned whether or not the
        /// status code indicates success, and an exception returns its message. The result is
        /// therefore always a string and never null.
        /// </summary>
        public async Task<String> SaveUserToken(String token, String fatherId)
        {
            try
            {
                var uri = new Uri(SERVER_ADDRESS + "SaveUserToken");
                // Only father_no and Token are set. The other Father members keep their default
                // values and are serialized with them under JsonConvert's default settings.
                var jsonData = JsonConvert.SerializeObject(new Father()
                {
                    father_no = fatherId,
                    Token = token
                });
                var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(30);
                var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                var response = await client.PostAsync(uri, content);
                string result = await response.Content.ReadAsStringAsync();


                if (response.IsSuccessStatusCode)
                {

                    return result;
                }
                return result;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
