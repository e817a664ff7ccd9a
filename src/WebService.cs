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
    public class WebService
    {
        public static string SERVER_ADDRESS = "https://203.0.113.10:82/Service1.svc/";
        public static string CONNECTIVITY_ADDRESS = "https://www.google.com";
        public static string FIREBASE_ADDRESS = "https://your-project-id-default-rtdb.firebaseio.com/";
        public static string error = "";
        public async Task<ObservableCollection<Student>> Login(string username, string password)
        {
            try
            {
                User user = new User();
                user.Father_ID = username;
                user.Father_Pass = password;
                user.Token = CrossFirebasePushNotification.Current.Token;

                var uri = new Uri(SERVER_ADDRESS + "Login");
                var jsonData = JsonConvert.SerializeObject(user);
                var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(30);
                var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                var response = await client.PostAsync(uri, content);
                string result = await response.Content.ReadAsStringAsync();
                if (result.Equals("EMPTY"))
                {
                    result = "EMPTY";
                    ObservableCollection<Student> obswccol = new ObservableCollection<Student>();
                    obswccol.Add(new Student(result));
                    return obswccol;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    result = "INVALID_FATHER";
                    ObservableCollection<Student> obswccol = new ObservableCollection<Student>();
                    obswccol.Add(new Student(result));
                    return obswccol;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    result = "NO_STUDENTS";
                    ObservableCollection<Student> obswccol = new ObservableCollection<Student>();
                    obswccol.Add(new Student(result));
                    return obswccol;
                }
                else if (response.IsSuccessStatusCode)
                {

                    ObservableCollection<Student> obswccol = JsonConvert.DeserializeObject<ObservableCollection<Student>>(await response.Content.ReadAsStringAsync());
                    App.Father = user;

                    App.Father.fatherNo = obswccol[0].Father_ID;
                    return obswccol;
                }
                ObservableCollection<Student> obswccol2 = new ObservableCollection<Student>();
                obswccol2.Add(new Student(result));
                return obswccol2;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }
        public async Task<List<Supervisor>> GetSupervisorNotes(string mono)
        {
            try
            {
                var uri = new Uri(SERVER_ADDRESS + "GetSupervisorNotes/?mono=" + mono);
                var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(30);
                var response = await client.GetAsync(uri);
                string result = await response.Content.ReadAsStringAsync();
                if (result.Equals("EMPTY"))
                {
                    result = "EMPTY";
                    List<Supervisor> obswccol = new List<Supervisor>();
                    obswccol.Add(new Supervisor(result));
                    return obswccol;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    result = "INVALID_FATHER";
                    List<Supervisor> obswccol = new List<Supervisor>();
                    obswccol.Add(new Supervisor(result));
                    return obswccol;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    result = "NO_STUDENTS";
                    List<Supervisor> obswccol = new List<Supervisor>();
                    obswccol.Add(new Supervisor(result));
                    return obswccol;
                }
                else if (response.IsSuccessStatusCode)
                {
                    List<Supervisor> obswccol = JsonConvert.DeserializeObject<List<Supervisor>>(await response.Content.ReadAsStringAsync());
                    return obswccol;
                }
                List<Supervisor> obswccol2 = new List<Supervisor>();
                obswccol2.Add(new Supervisor(result));
                return obswccol2;
            }
            catch
            {
                return null;
            }
        }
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
                    List<Absence> obswccol = new List<Absence>();
                    obswccol.Add(new Absence(result));
                    return obswccol;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    result = "INVALID_FATHER";
                    List<Absence> obswccol = new List<Absence>();
                    obswccol.Add(new Absence(result));
                    return obswccol;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    result = "NO_STUDENTS";
                    List<Absence> obswccol = new List<Absence>();
                    obswccol.Add(new Absence(result));
                    return obswccol;
                }
                else if (response.IsSuccessStatusCode)
                {
                    List<Absence> obswccol = JsonConvert.DeserializeObject<List<Absence>>(await response.Content.ReadAsStringAsync());
                    return obswccol;
                }
                List<Absence> obswccol2 = new List<Absence>();
                obswccol2.Add(new Absence(result));
                return obswccol2;
            }
            catch
            {
                return null;
            }
        }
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
                    List<Receipt> obswccol = new List<Receipt>();
                    obswccol.Add(new Receipt(result));
                    return obswccol;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    result = "INVALID_FATHER";
                    List<Receipt> obswccol = new List<Receipt>();
                    obswccol.Add(new Receipt(result));
                    return obswccol;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    result = "NO_STUDENTS";
                    List<Receipt> obswccol = new List<Receipt>();
                    obswccol.Add(new Receipt(result));
                    return obswccol;
                }
                else if (response.IsSuccessStatusCode)
                {
                    List<Receipt> obswccol = JsonConvert.DeserializeObject<List<Receipt>>(await response.Content.ReadAsStringAsync());
                    return obswccol;
                }
                List<Receipt> obswccol2 = new List<Receipt>();
                obswccol2.Add(new Receipt(result));
                return obswccol2;
            }
            catch
            {
                return null;
            }
        }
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
                    List<Mark> obswccol = new List<Mark>();
                    obswccol.Add(new Mark(result));
                    return obswccol;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    result = "INVALID_FATHER";
                    List<Mark> obswccol = new List<Mark>();
                    obswccol.Add(new Mark(result));
                    return obswccol;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    result = "NO_STUDENTS";
                    List<Mark> obswccol = new List<Mark>();
                    obswccol.Add(new Mark(result));
                    return obswccol;
                }
                else if (response.IsSuccessStatusCode)
                {
                    List<Mark> obswccol = JsonConvert.DeserializeObject<List<Mark>>(await response.Content.ReadAsStringAsync());
                    return obswccol;
                }
                List<Mark> obswccol2 = new List<Mark>();
                obswccol2.Add(new Mark(result));
                return obswccol2;
            }
            catch
            {
                return null;
            }
        }
        public List<BackgroundData> CheckNewData(String monos)
        {
            try
            {
                var uri = new Uri(SERVER_ADDRESS + "CheckNewData/?students=" + monos);
                var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(30);
                var response = client.GetAsync(uri).Result;
                var result = response.Content.ReadAsStringAsync().Result;
                if (result.Equals("EMPTY"))
                {
                    List<BackgroundData> obswccol = new List<BackgroundData>();
                    obswccol.Add(new BackgroundData("EMPTY"));
                    return obswccol;
                }
                else if (result.Equals("INVALID_FATHER"))
                {
                    List<BackgroundData> obswccol = new List<BackgroundData>();
                    obswccol.Add(new BackgroundData("INVALID_FATHER"));
                    return obswccol;
                }
                else if (result.Equals("NO_STUDENTS"))
                {
                    List<BackgroundData> obswccol = new List<BackgroundData>();
                    obswccol.Add(new BackgroundData("NO_STUDENTS"));
                    return obswccol;
                }
                else if (response.IsSuccessStatusCode)
                {
                    List<BackgroundData> obswccol = JsonConvert.DeserializeObject<List<BackgroundData>>(response.Content.ReadAsStringAsync().Result);
                    return obswccol;
                }
                List<BackgroundData> obswccol2 = new List<BackgroundData>();
                obswccol2.Add(new BackgroundData(result));
                return obswccol2;
            }
            catch
            {
                return null;
            }
        }
        public async Task<string> ChangeUserPassword(String id, String password)
        {
            try
            {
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
        public async Task<String> SaveUserToken(String token, String fatherId)
        {
            try
            {
                var uri = new Uri(SERVER_ADDRESS + "SaveUserToken");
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
