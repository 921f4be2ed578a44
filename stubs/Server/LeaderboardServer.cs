// Stand-in for the game's leaderboard server: tournament, blitz and progress methods kept in memory over HttpListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace StubServer
{
    public class LeaderboardServer
    {
        class Row
        {
            public string Uid;
            public string Name;
            public int Avatar;
            public int Tid;
            public int Score;
            public int Wins;
            public int DailyWins;
            public int League;
            public DateTime Day;
        }

        readonly HttpListener listener = new HttpListener();
        readonly object sync = new object();
        readonly List<Row> scores = new List<Row>();
        readonly List<Row> blitz = new List<Row>();
        readonly Dictionary<string, string> progress = new Dictionary<string, string>();

        public string Url { get; private set; }

        // With no prefix a free loopback port is picked.
        public static LeaderboardServer Start(string prefix = null)
        {
            if (prefix == null)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                prefix = "http://127.0.0.1:" + port + "/";
            }
            var server = new LeaderboardServer();
            server.Url = prefix;
            server.listener.Prefixes.Add(prefix);
            server.listener.Start();
            new Thread(server.Loop) { IsBackground = true }.Start();
            return server;
        }

        public void Stop()
        {
            listener.Close();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(context);
            }
        }

        void Handle(HttpListenerContext context)
        {
            int status = 200;
            JsonObject answer;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var form = ParseForm(body);
                lock (sync)
                {
                    answer = Answer(form);
                }
                if (answer == null)
                {
                    status = 400;
                    answer = new JsonObject { ["error"] = "unknown method: " + Get(form, "m") };
                }
            }
            catch (Exception e)
            {
                status = 400;
                answer = new JsonObject { ["error"] = e.Message };
            }
            var bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        JsonObject Answer(Dictionary<string, string> form)
        {
            var uid = Get(form, "uid");
            switch (Get(form, "m"))
            {
                case "M_SUBMIT_SCORE":
                    var row = scores.Find(r => r.Tid == Int(form, "tid") && r.Uid == uid);
                    if (row == null)
                    {
                        row = new Row { Uid = uid, Tid = Int(form, "tid"), Score = int.MinValue };
                        scores.Add(row);
                    }
                    row.Name = Get(form, "uname");
                    row.Avatar = Int(form, "uavatar");
                    row.Score = Math.Max(row.Score, Int(form, "uscore"));
                    return Top(form, uid);
                case "M_GET_TOP":
                    return Top(form, uid);
                case "M_SUBMIT_BLITZ_SCORE":
                    blitz.RemoveAll(r => r.Uid == uid);
                    blitz.Add(new Row
                    {
                        Uid = uid,
                        Name = Get(form, "uname"),
                        Avatar = Int(form, "uavatar"),
                        Wins = Int(form, "uwins"),
                        DailyWins = Int(form, "udailywins"),
                        League = Int(form, "uleague"),
                        Day = DateTime.UtcNow.Date,
                    });
                    return BlitzTop(form, uid);
                case "M_GET_BLITZ_TOP":
                    return BlitzTop(form, uid);
                case "M_SUBMIT_PROGRESS":
                    progress[uid] = JsonNode.Parse(Get(form, "uprogress")).AsObject().ToJsonString();
                    return new JsonObject();
                case "M_GET_PROGRESS":
                    string text;
                    return progress.TryGetValue(uid, out text) ? JsonNode.Parse(text).AsObject() : new JsonObject();
            }
            return null;
        }

        JsonObject Top(Dictionary<string, string> form, string uid)
        {
            int tid = Int(form, "tid");
            var rows = scores.Where(r => r.Tid == tid).OrderByDescending(r => r.Score).ToList();
            var winner = scores.Where(r => r.Tid == tid - 1).OrderByDescending(r => r.Score).FirstOrDefault();
            var friends = new HashSet<string> { uid };
            var list = Get(form, "friends");
            if (list != string.Empty)
            {
                foreach (var item in JsonDocument.Parse(list).RootElement.EnumerateArray())
                {
                    friends.Add(item.ValueKind == JsonValueKind.String ? item.GetString() : item.GetRawText());
                }
            }
            int index = rows.FindIndex(r => r.Uid == uid);
            return new JsonObject
            {
                ["user"] = index < 0 ? null : TopRow(rows[index]),
                ["uplace"] = index + 1,
                ["winner"] = winner == null ? null : TopRow(winner),
                ["world"] = List(rows, TopRow),
                ["friends"] = List(rows.Where(r => friends.Contains(r.Uid)), TopRow),
            };
        }

        JsonObject BlitzTop(Dictionary<string, string> form, string uid)
        {
            int league = Int(form, "uleague");
            var world = blitz.OrderByDescending(r => r.Wins).ToList();
            var daily = blitz.Where(r => r.Day == DateTime.UtcNow.Date).OrderByDescending(r => r.DailyWins).ToList();
            var leagueRows = blitz.Where(r => r.League == league).OrderByDescending(r => r.Wins).ToList();
            var user = blitz.Find(r => r.Uid == uid);
            return new JsonObject
            {
                ["user"] = user == null ? null : BlitzRow(user),
                ["world_place"] = world.FindIndex(r => r.Uid == uid) + 1,
                ["daily_place"] = daily.FindIndex(r => r.Uid == uid) + 1,
                ["league_place"] = leagueRows.FindIndex(r => r.Uid == uid) + 1,
                ["world"] = List(world, BlitzRow),
                ["daily"] = List(daily, BlitzRow),
                ["league"] = List(leagueRows, BlitzRow),
            };
        }

        static JsonArray List(IEnumerable<Row> rows, Func<Row, JsonObject> toJson)
        {
            return new JsonArray(rows.Take(10).Select(toJson).ToArray<JsonNode>());
        }

        static JsonObject TopRow(Row row)
        {
            return new JsonObject
            {
                ["tid"] = row.Tid,
                ["uid"] = row.Uid,
                ["uname"] = row.Name,
                ["uavatar"] = row.Avatar,
                ["uscore"] = row.Score,
            };
        }

        // Daily wins of an earlier day no longer count.
        static JsonObject BlitzRow(Row row)
        {
            return new JsonObject
            {
                ["uid"] = row.Uid,
                ["uname"] = row.Name,
                ["uavatar"] = row.Avatar,
                ["uwins"] = row.Wins,
                ["udailywins"] = row.Day == DateTime.UtcNow.Date ? row.DailyWins : 0,
                ["uleague"] = row.League,
            };
        }

        static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                var key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        static string Get(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : string.Empty;
        }

        static int Int(Dictionary<string, string> form, string key)
        {
            int value;
            return int.TryParse(Get(form, key), out value) ? value : 0;
        }
    }
}
