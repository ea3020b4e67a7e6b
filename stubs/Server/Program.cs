// Stand-in for the game's own web service (the /nma2/ calls that NMA2_WebServices makes): users kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

class User
{
    public int order;
    public string id, name, udid, email = "", mobile = "", level = "1", fbName = "", fbEmail = "", fbId = "", fbMobile = "", oneSignal = "";
    public int races;
    public int[] pos = new int[4];

    public int Score { get { return 10 * pos[0] + 6 * pos[1] + 3 * pos[2] + pos[3]; } }
}

class Answer : Exception
{
    public int status;
    public Answer(int status, string message) : base(message) { this.status = status; }
}

static class Program
{
    static readonly Dictionary<string, User> users = new Dictionary<string, User>();

    static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8090/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("listening on " + prefix);
        Console.Out.Flush();
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            int status = 200;
            object answer;
            try
            {
                answer = Handle(context.Request);
            }
            catch (Answer a)
            {
                status = a.status;
                answer = Reply(a.Message, new Dictionary<string, object>());
            }
            catch (Exception e)
            {
                status = 500;
                answer = Reply(e.Message, new Dictionary<string, object>());
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e)
            {
                // the listener already answered (say 411 for a POST without a length) or the client left
                Console.WriteLine("no answer sent: " + e.Message);
            }
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + status);
            Console.Out.Flush();
        }
    }

    static object Handle(HttpListenerRequest request)
    {
        string path = request.Url.AbsolutePath;
        string[] actions = { "registerUser", "updateUser", "getScores", "pushScore", "updateRaceCount", "inviteUsers" };
        string action = path.StartsWith("/nma2/") ? path.Substring(6) : null;
        if (request.HttpMethod != "POST" || !actions.Contains(action))
            throw new Answer(404, "Not found: " + request.HttpMethod + " " + path);
        string auth = request.Headers["Authorization"];
        if (auth == null || !auth.StartsWith("Basic "))
            throw new Answer(401, "Basic authorization required");
        JsonElement body;
        try
        {
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = JsonDocument.Parse(reader.ReadToEnd()).RootElement.Clone();
        }
        catch (JsonException)
        {
            throw new Answer(400, "Body is not JSON");
        }
        if (body.ValueKind != JsonValueKind.Object)
            throw new Answer(400, "Body is not a JSON object");

        if (action == "registerUser")
        {
            string name = Str(body, "userName");
            if (string.IsNullOrEmpty(name))
                throw new Answer(400, "userName is required");
            string id = Str(body, "userId");
            if (string.IsNullOrEmpty(id))
                id = name + "|" + Str(body, "udid");
            User user;
            if (users.TryGetValue(id, out user))
                return Reply("User already registered", UserPayload(user));
            user = new User { order = users.Count, id = id, name = name, udid = Str(body, "udid") };
            Fill(user, body);
            users[id] = user;
            return Reply("User registered", UserPayload(user));
        }

        User asking = Find(body);
        switch (action)
        {
            case "updateUser":
                Fill(asking, body);
                return Reply("User updated", UserPayload(asking));
            case "pushScore":
                // the client sends its running totals, not the last race alone
                Level(asking, body);
                asking.races = Int(body, "totalRaceCount", asking.races);
                string[] keys = { "firstPositionCount", "secondPositionCount", "thirdPositionCount", "fourthPositionCount" };
                for (int i = 0; i < 4; i++)
                    asking.pos[i] = Int(body, keys[i], asking.pos[i]);
                return Reply("Score pushed", UserPayload(asking));
            case "updateRaceCount":
                Level(asking, body);
                asking.races = Int(body, "totalRaceCount", asking.races);
                return Reply("Race count updated", UserPayload(asking));
            case "getScores":
                string level = Str(body, "gameLevel");
                if (string.IsNullOrEmpty(level))
                    level = asking.level;
                int fetchSize = Int(body, "fetchSize", 50);
                List<User> ranked = users.Values.Where(u => u.level == level)
                    .OrderByDescending(u => u.Score).ThenBy(u => u.order).ToList();
                List<Dictionary<string, object>> list = ranked.Take(Math.Max(fetchSize, 0)).Select(u => Row(u, ranked)).ToList();
                list.Add(Row(asking, ranked));
                return Reply("Scores fetched", new Dictionary<string, object> { { "users", list } });
            default:
                JsonElement friends;
                int count = body.TryGetProperty("payloadList", out friends) && friends.ValueKind == JsonValueKind.Array ? friends.GetArrayLength() : 0;
                Console.WriteLine("invite from " + asking.id + " to room " + Str(body, "roomName") + ": " + (count > 0 ? friends.GetRawText() : "nobody"));
                return Reply("Invitations sent", new Dictionary<string, object> {
                    { "room_name", Str(body, "roomName") }, { "invited_count", count } });
        }
    }

    static User Find(JsonElement body)
    {
        User user;
        string id = Str(body, "userId");
        if (id == null || !users.TryGetValue(id, out user))
            throw new Answer(404, "Unknown user: " + id);
        return user;
    }

    static void Fill(User user, JsonElement body)
    {
        user.email = Str(body, "userEmail") ?? user.email;
        user.mobile = Str(body, "userMobileNo") ?? user.mobile;
        user.fbName = Str(body, "fbUserName") ?? user.fbName;
        user.fbEmail = Str(body, "fbEmail") ?? user.fbEmail;
        user.fbId = Str(body, "fbUserId") ?? user.fbId;
        user.fbMobile = Str(body, "fbMobileNo") ?? user.fbMobile;
        user.oneSignal = Str(body, "oneSignalTag") ?? user.oneSignal;
        Level(user, body);
    }

    static void Level(User user, JsonElement body)
    {
        string level = Str(body, "gameLevel");
        if (!string.IsNullOrEmpty(level))
            user.level = level;
    }

    static Dictionary<string, object> Reply(string message, Dictionary<string, object> payload)
    {
        return new Dictionary<string, object> { { "message", message }, { "payload", payload } };
    }

    static Dictionary<string, object> UserPayload(User u)
    {
        Dictionary<string, object> user = new Dictionary<string, object> {
            { "user_id", u.id }, { "user_name", u.name }, { "email", u.email }, { "user_game_level", u.level },
            { "current_level_total_races", u.races },
            { "current_level_race_positions", new Dictionary<string, object> {
                { "first_pos_count", u.pos[0] }, { "second_pos_count", u.pos[1] },
                { "third_pos_count", u.pos[2] }, { "fourth_pos_count", u.pos[3] } } } };
        return new Dictionary<string, object> { { "user", user } };
    }

    static Dictionary<string, object> Row(User u, List<User> ranked)
    {
        return new Dictionary<string, object> {
            { "user_id", u.id }, { "user_name", u.name },
            { "current_level_total_score", u.Score }, { "current_level_rank", ranked.IndexOf(u) + 1 } };
    }

    static string Str(JsonElement body, string key)
    {
        JsonElement value;
        if (!body.TryGetProperty(key, out value) || value.ValueKind == JsonValueKind.Null)
            return null;
        return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
    }

    static int Int(JsonElement body, string key, int fallback)
    {
        JsonElement value;
        int number;
        if (!body.TryGetProperty(key, out value))
            return fallback;
        if (value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out number))
            return number;
        if (value.ValueKind == JsonValueKind.String && int.TryParse(value.GetString(), out number))
            return number;
        throw new Answer(400, key + " is not a whole number");
    }
}
