// Stand-in for the school's web service (Service1.svc, JSON over HTTP) and for the Firebase Realtime
// Database node Domain that holds the app's newest version; a plain 200 at / answers the app's
// connectivity probe. Usage: Server PORT [DATA_FILE]; the data file defaults to data.json beside it,
// is read at start, and changes are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var port = args.Length > 0 ? args[0] : "5080";
var data = JsonNode.Parse(File.ReadAllText(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json")));
var fathers = data["Fathers"].AsArray().Select(f => f.AsObject()).ToList();
var students = fathers.SelectMany(f => f["Students"].AsArray().Select(s => s.AsObject())).ToList();
// Per student and category, how many items an earlier CheckNewData has reported.
var reported = new Dictionary<string, int>();

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"listening on http://127.0.0.1:{port}/");

while (true)
{
    var context = listener.GetContext();
    var request = context.Request;
    string body = new StreamReader(request.InputStream).ReadToEnd(), answer;
    lock (reported) answer = Answer(request.Url.AbsolutePath.TrimEnd('/'), request.QueryString, body);
    Console.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery} {body} -> {(answer.Length > 80 ? answer[..80] + "..." : answer)}");
    var bytes = Encoding.UTF8.GetBytes(answer);
    context.Response.ContentType = answer.StartsWith("[") || answer.StartsWith("{") ? "application/json" : "text/plain";
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}

string Answer(string path, System.Collections.Specialized.NameValueCollection query, string body)
{
    switch (path)
    {
        case "": return "OK";
        case "/Domain/.json": return data["Domain"].ToJsonString();
        case "/Service1.svc/Login":
        {
            var user = JsonNode.Parse(body);
            string login = (string)user["Father_ID"], password = (string)user["Father_Pass"];
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password)) return "EMPTY";
            var father = fathers.FirstOrDefault(f => (string)f["Login"] == login && (string)f["Password"] == password);
            if (father == null) return "INVALID_FATHER";
            father["Token"] = (string)user["Token"];
            var children = father["Students"].AsArray();
            if (children.Count == 0) return "NO_STUDENTS";
            return new JsonArray(children.Select(s => (JsonNode)new JsonObject
            {
                ["Name"] = (string)s["Name"], ["Number"] = (string)s["Number"], ["Remainder"] = (string)s["Remainder"],
                ["Activity"] = (string)s["Activity"], ["Father_ID"] = (string)father["Number"], ["IsRelief"] = (string)s["IsRelief"],
            }).ToArray()).ToJsonString();
        }
        case "/Service1.svc/GetSupervisorNotes": return Items(query["mono"], "Notes");
        case "/Service1.svc/GetStudentAttendance": return Items(query["mono"], "Absences");
        case "/Service1.svc/GetStudentReceipts": return Items(query["mono"], "Receipts");
        case "/Service1.svc/GetStudentMarks": return Items(query["mono"], "Marks");
        case "/Service1.svc/ChangeUserPassword":
        case "/Service1.svc/SaveUserToken":
        {
            var sent = JsonNode.Parse(body);
            var father = fathers.FirstOrDefault(f => (string)f["Number"] == (string)sent["father_no"]);
            if (father == null) return "INVALID_FATHER";
            if (path.EndsWith("Token")) father["Token"] = (string)sent["Token"];
            else father["Password"] = (string)sent["Father_Pass"];
            return "OK";
        }
        case "/Service1.svc/CheckNewData":
        {
            var asked = JsonSerializer.Deserialize<List<long>>(query["students"] ?? "[]");
            var found = asked.Select(n => students.FirstOrDefault(s => (string)s["Number"] == n.ToString())).Where(s => s != null).ToList();
            if (found.Count == 0) return "EMPTY";
            return new JsonArray(found.Select(s => (JsonNode)new JsonObject
            {
                ["Msg"] = null, ["Mono"] = (string)s["Number"],
                ["SupervisorNotes"] = Latest(s, "Notes", "DATEMO", "NOTEX"), ["NewNotes"] = IsNew(s, "Notes"),
                ["Absence"] = Latest(s, "Absences", "Absence_date", "Absence_TYPE", "Period"), ["NewAbsence"] = IsNew(s, "Absences"),
                ["Activity"] = (string)s["Activity"], ["NewActivity"] = IsNew(s, "Activity"),
                ["Marks"] = Latest(s, "Marks", "DATEX", "SUBJECT", "DEGREE1"), ["NewMarks"] = IsNew(s, "Marks"),
                ["Reciepts"] = Latest(s, "Receipts", "ESALNO", "MADFO"), ["NewReciepts"] = IsNew(s, "Receipts"),
            }).ToArray()).ToJsonString();
        }
        // Any other path gets the text NOT_FOUND with status 200, where the Realtime Database
        // would answer null for a missing node.
        default: return "NOT_FOUND";
    }
}

string Items(string mono, string category)
{
    var items = students.FirstOrDefault(s => (string)s["Number"] == mono)?[category]?.AsArray();
    return items == null || items.Count == 0 ? "EMPTY" : items.ToJsonString();
}

// The newest item of a category (by its orderBy field), as the text of the fields named.
string Latest(JsonObject student, string category, string orderBy, params string[] fields)
{
    var latest = student[category].AsArray().OrderBy(i => (string)i[orderBy]).LastOrDefault();
    return latest == null ? "" : string.Join(" ", fields.Select(f => (string)latest[f]));
}

// True while the category holds items that no earlier check reported for this student.
bool IsNew(JsonObject student, string category)
{
    var key = student["Number"] + "/" + category;
    var count = category == "Activity" ? ((string)student["Activity"] == "EMPTY" ? 0 : 1) : student[category].AsArray().Count;
    var isNew = count > reported.GetValueOrDefault(key);
    reported[key] = count;
    return isNew;
}
