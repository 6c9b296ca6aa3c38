// Stand-in of the HTTP game server (not a rebuild): answers each method and path of the game's requests with the
// answer file kept for it under answers/ (answers/<path segments>/<METHOD>.json or .txt; a {name} folder matches
// any segment), fills "$player", "$playerId" and "$player.<field>" in an answer with the caller's player, its id
// and that field of it, and keeps what PUT /player and PUT /player/nickname send, and what an answer's {"$player":
// {changes}} does to the player (the price taken, the reward given), so that later answers read it back; a
// "{name}" string in an answer is the path segment that its {name} folder matched. An answer that would take the
// player's soft or hard below 0 is refused, and so is a purchase of what the shop's own answers price in real
// money when it comes without the store's receipt. Each anonymous sign-in is a new account, each match search and
// each party that a player offers a new match, and the daily gifts that a player took read back as taken, each
// claim giving the first of the week not yet taken. A rename past the config's free ones costs its hard; xp that
// reaches a level's min_xp raises the player to it, with its health and rewards. Errors go out as the game reads
// them: {"name", "typeError", "failureId"}.
// "$medkits" in an answer is the count of medkits in the caller's equipments (its actor's consumable in a match).
// The box paths keep the player's boxes: their slots, unlock times and loot (Box).
// What a player deletes under /friends stays out of its friends and invites lists (see Removed).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        private const string Bearer = "Bearer ";
        private const string TokenPrefix = "stand-in.";

        /// <summary>The medkit's item id, whose count in the player's equipments the game reads.</summary>
        private const string MedkitId = "2000";

        /// <summary>The answer files that the game asks for without an account.</summary>
        private static readonly string[] Anonymous = {"/settings", "/settings/refresh", "/messages"};

        private static readonly string Answers = Path.Combine(AppContext.BaseDirectory, "answers");
        private static readonly string NewPlayer = Path.Combine(AppContext.BaseDirectory, "player.json");

        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, JsonObject> players = new ConcurrentDictionary<string, JsonObject>();

        /// <summary>The daily gifts that each player took: gift id to the day (UTC) it was taken.</summary>
        private readonly ConcurrentDictionary<string, Dictionary<int, DateTime>> gifts = new ConcurrentDictionary<string, Dictionary<int, DateTime>>();

        /// <summary>The match searches so far, of every server in this process: each one is a new match, with a room of its own.</summary>
        private static int matches;

        /// <summary>The match of each player's party: a new one for each party that the player offers.</summary>
        private readonly ConcurrentDictionary<string, string> partyMatches = new ConcurrentDictionary<string, string>();

        /// <summary>What each player deleted under /friends, by the player's id and the deleted id.</summary>
        private readonly ConcurrentDictionary<(string player, string id), bool> removed = new ConcurrentDictionary<(string, string), bool>();

        private readonly string minVersion;
        private readonly TextWriter log;

        private Server(int port, string minVersion, TextWriter log)
        {
            Url = $"http://127.0.0.1:{port}";
            this.minVersion = minVersion;
            this.log = log;
            listener.Prefixes.Add(Url + "/");
        }

        public string Url { get; }

        /// <summary>Versions below this are answered "false" by the version check.</summary>
        public static Server Start(int port, string minVersion = "0", TextWriter log = null)
        {
            var server = new Server(port, minVersion, log);
            server.listener.Start();
            Task.Run(server.Listen);
            return server;
        }

        public void Dispose() => listener.Close();

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }

                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = "/" + request.Url.AbsolutePath.Trim('/');
            (int status, string body, string type) answer;
            try
            {
                answer = Answer(request.HttpMethod, path, request);
            }
            catch (Exception e)
            {
                answer = Error(500, "InternalError", e.GetType().Name);
            }

            var bytes = Encoding.UTF8.GetBytes(answer.body);
            var response = context.Response;
            response.StatusCode = answer.status;
            response.ContentType = answer.type;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
            log?.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery} {answer.status}");
        }

        private (int, string, string) Answer(string method, string path, HttpListenerRequest request)
        {
            var query = request.QueryString;
            switch (path)
            {
                case "/settings/check_version":
                    return (200, Compare(query["version"] ?? "", minVersion) >= 0 ? "true" : "false", "text/plain");
                case "/utils/time/current":
                    return (200, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(), "text/plain");
                case "/settings/test":
                    return Error(int.Parse(query["code"] ?? "500"), "TestError", "TEST", query["code"]);
                case "/auth/anonymous":
                    var deviceId = query["deviceId"];
                    if (string.IsNullOrEmpty(deviceId))
                    {
                        return Error(400, "ValidationError", "DEVICE_ID_REQUIRED");
                    }

                    var id = RandomNumberGenerator.GetHexString(24, true);
                    return Json(new JsonObject {["player"] = Copy(PlayerOf(id)), ["token"] = TokenPrefix + id});
            }

            JsonObject player = null;
            if (!Anonymous.Contains(path))
            {
                var authorization = request.Headers["Authorization"] ?? "";
                if (!authorization.StartsWith(Bearer + TokenPrefix) || authorization.Length == Bearer.Length + TokenPrefix.Length)
                {
                    return Error(401, "JsonWebTokenError", "UNAUTHORIZED");
                }

                player = PlayerOf(authorization.Substring(Bearer.Length + TokenPrefix.Length));
            }

            switch (path)
            {
                case "/auth/facebook":
                case "/auth/gamecenter":
                    // The stand-in can't check a sign-in token, so none passes.
                    return Error(400, "ValidationError", "INVALID_TOKEN");
                case "/match/find":
                    return (200, NewMatch(), "text/plain");
            }

            if (path.StartsWith("/party/invites/offer/"))
            {
                partyMatches.TryRemove(player["id"].GetValue<string>(), out _);
            }

            if (method == "POST" && !request.HasEntityBody && InApp(path))
            {
                return Error(400, "ValidationError", "RECEIPT_REQUIRED");
            }

            if (method == "PUT" && (path == "/player" || path == "/player/nickname"))
            {
                string text;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }

                lock (player)
                {
                    if (path == "/player/nickname")
                    {
                        // Once the free changes are used, a change costs the config's hard.
                        var common = Config()["common"];
                        var price = player["nicknameChangeCount"].GetValue<long>() < (long) common["freeNicknameChangesCount"]
                            ? 0 : (long) common["costForChangeNickname"];
                        if (player["hard"].GetValue<long>() < price)
                        {
                            return Error(400, "ValidationError", "INVALID_STATE");
                        }

                        Change(player, new JsonObject {["nicknameChangeCount"] = 1L, ["hard"] = -price});
                    }

                    foreach (var field in JsonNode.Parse(text).AsObject())
                    {
                        player[field.Key] = field.Value?.DeepClone();
                    }
                }
            }

            var file = Find(Answers, path.Split('/', StringSplitOptions.RemoveEmptyEntries), 0, method);
            if (file == null)
            {
                return Error(404, "NotFound", "NOT_FOUND", method + " " + path);
            }

            var answer = File.ReadAllText(file);
            if (file.EndsWith(".txt"))
            {
                return (200, answer, "text/plain");
            }

            var node = JsonNode.Parse(answer);
            if (player == null)
            {
                return Json(node);
            }

            lock (player)
            {
                if (!Affordable(node, player) || path == "/gifts/use" && !TakeGift(node, player))
                {
                    return Error(400, "ValidationError", "INVALID_STATE");
                }

                if (path == "/gifts")
                {
                    MarkGifts(node, player);
                }

                if (method == "GET" && path.Count(c => c == '/') == 2 && path.StartsWith("/party/") && node["party"] is JsonObject party)
                {
                    party["matchId"] = partyMatches.GetOrAdd(player["id"].GetValue<string>(), _ => NewMatch());
                }

                var refused = Box(path, player, node);
                if (refused != null)
                {
                    return refused.Value;
                }

                Fill(node, player, Matched(file, path.Split('/', StringSplitOptions.RemoveEmptyEntries)));
                Removed(method, path, player, node);
            }

            return Json(node);
        }

        private string NewMatch() => "match-" + Interlocked.Increment(ref matches);

        /// <summary>The path's segments that the answer file's {name} folders matched, by their {name}.</summary>
        private static Dictionary<string, string> Matched(string file, string[] segments) =>
            Path.GetRelativePath(Answers, Path.GetDirectoryName(file)).Split(Path.DirectorySeparatorChar)
                .Select((folder, i) => (folder, segment: segments[i]))
                .Where(x => x.folder.StartsWith("{"))
                .ToDictionary(x => x.folder, x => x.segment);

        /// <summary>Whether the path buys a product that the shop's own answers (its items, its offers) price in real money.</summary>
        private static bool InApp(string path)
        {
            var (catalogue, list, key) = path.StartsWith("/shop/buy/") ? ("shop/items", "items", "id")
                : path.StartsWith("/offer/") ? ("offer", "offers", "name") : default;
            var file = catalogue == null ? null : Path.Combine(Answers, catalogue, "GET.json");
            return file != null && File.Exists(file) && JsonNode.Parse(File.ReadAllText(file))[list] is JsonArray products &&
                   products.Any(p => (string) p?[key] == path.Split('/')[^1] && (string) p?["currency"] == "real");
        }

        /// <summary>Whether each {"$player": {changes}} of an answer leaves the player's soft and hard at 0 or more.</summary>
        private static bool Affordable(JsonNode node, JsonObject player)
        {
            long Number(JsonNode n) => n is JsonValue v && v.TryGetValue<long>(out var number) ? number : 0;
            return Changes(node).All(changes => new[] {"soft", "hard"}.All(key => Number(player[key]) + Number(changes[key]) >= 0));
        }

        private static IEnumerable<JsonObject> Changes(JsonNode node) => node switch
        {
            JsonObject o when o["$player"] is JsonObject changes => new[] {changes},
            JsonObject o => o.SelectMany(p => Changes(p.Value)),
            JsonArray a => a.SelectMany(Changes),
            _ => Enumerable.Empty<JsonObject>()
        };

        private Dictionary<int, DateTime> GiftsOf(JsonObject player) =>
            gifts.GetOrAdd(player["id"]!.GetValue<string>(), _ => new Dictionary<int, DateTime>());

        /// <summary>
        /// The week of gifts as the player took them: the taken ones, and the first of the others can be taken
        /// unless the player took one today.
        /// </summary>
        private void MarkGifts(JsonNode answer, JsonObject player)
        {
            var taken = GiftsOf(player);
            var canTake = !taken.ContainsValue(DateTime.UtcNow.Date);
            foreach (var gift in answer["gifts"]?.AsArray() ?? new JsonArray())
            {
                var isTaken = taken.ContainsKey((int) gift["gift"]["id"]);
                gift["isTaken"] = isTaken;
                gift["canTake"] = canTake && !isTaken;
                canTake &= isTaken;
            }
        }

        /// <summary>
        /// The player's first gift of the week not yet taken is taken today, unless the player took one today: the
        /// answer gives it, with its soft and hard as {"$player": changes} and reward, and its medkits join the
        /// player's equipments.
        /// </summary>
        private bool TakeGift(JsonNode answer, JsonObject player)
        {
            var taken = GiftsOf(player);
            var week = JsonNode.Parse(File.ReadAllText(Path.Combine(Answers, "gifts", "GET.json")))["gifts"].AsArray();
            var gift = week.Select(g => g["gift"]).FirstOrDefault(g => !taken.ContainsKey((int) g["id"]));
            if (gift == null || taken.ContainsValue(DateTime.UtcNow.Date))
            {
                return false;
            }

            taken[(int) gift["id"]] = DateTime.UtcNow.Date;
            long Count(string name) => gift["items"].AsArray().Where(i => (string) i["name"] == name).Sum(i => (long) i["count"]);
            answer["gift"] = gift.DeepClone();
            answer["reward"] = new JsonObject {["soft"] = Count("soft"), ["hard"] = Count("hard")};
            answer["player"] = new JsonObject {["$player"] = answer["reward"].DeepClone()};
            AddTo((JsonArray) player["equipments"], MedkitId, Count("aidKit"));
            return true;
        }

        /// <summary>
        /// What a player deletes under /friends (a friend, an invite that it sent) is kept by its id and left out of
        /// the lists that the player reads there afterwards.
        /// </summary>
        private void Removed(string method, string path, JsonObject player, JsonNode answer)
        {
            if (!path.StartsWith("/friends"))
            {
                return;
            }

            var playerId = player["id"].GetValue<string>();
            if (method == "DELETE")
            {
                removed[(playerId, path.Substring(path.LastIndexOf('/') + 1))] = true;
                return;
            }

            foreach (var list in answer.AsObject().Select(p => p.Value).OfType<JsonArray>())
            {
                foreach (var item in list.Where(i => removed.ContainsKey((playerId, i?["id"]?.GetValue<string>()))).ToList())
                {
                    list.Remove(item);
                }
            }
        }

        /// <summary>The answer file of a path: a folder named as the segment first, else a {name} folder.</summary>
        private static string Find(string folder, string[] segments, int index, string method)
        {
            if (index == segments.Length)
            {
                return new[] {".json", ".txt"}.Select(e => Path.Combine(folder, method + e)).FirstOrDefault(File.Exists);
            }

            var exact = Path.Combine(folder, segments[index]);
            var found = Directory.Exists(exact) ? Find(exact, segments, index + 1, method) : null;
            return found ?? Directory.GetDirectories(folder, "{*}")
                .Select(d => Find(d, segments, index + 1, method))
                .FirstOrDefault(f => f != null);
        }

        private JsonObject PlayerOf(string id) => players.GetOrAdd(id, _ =>
        {
            var player = JsonNode.Parse(File.ReadAllText(NewPlayer)).AsObject();
            player["id"] = id;
            player["code"] = id.Substring(0, 8).ToUpperInvariant();
            return player;
        });

        private static JsonNode Copy(JsonObject player)
        {
            lock (player)
            {
                return player.DeepClone();
            }
        }

        private static void Fill(JsonNode node, JsonObject player, Dictionary<string, string> matched)
        {
            JsonNode Value(JsonNode n)
            {
                if (n is JsonObject o && o["$player"] is JsonObject changes)
                {
                    Change(player, changes);
                    return Copy(player);
                }

                var text = n is JsonValue v && v.TryGetValue<string>(out var t) ? t : null;
                return text == "$player" ? Copy(player)
                    : text == "$playerId" ? JsonValue.Create(player["id"]?.GetValue<string>())
                    : text == "$medkits"
                        ? JsonValue.Create(player["equipments"].AsArray().Where(e => (string) e["id"] == MedkitId).Sum(e => (long) e["count"]))
                    : text != null && text.StartsWith("$player.") ? player[text.Substring("$player.".Length)]?.DeepClone()
                    : text != null && matched.TryGetValue(text, out var segment) ? JsonValue.Create(segment) : null;
            }

            if (node is JsonObject obj)
            {
                foreach (var key in obj.Select(p => p.Key).ToList())
                {
                    var value = Value(obj[key]);
                    if (value != null) obj[key] = value;
                    else Fill(obj[key], player, matched);
                }
            }
            else if (node is JsonArray array)
            {
                for (var i = 0; i < array.Count; i++)
                {
                    var value = Value(array[i]);
                    if (value != null) array[i] = value;
                    else Fill(array[i], player, matched);
                }
            }
        }

        /// <summary>What an answer's {"$player": {...}} does to the player: numbers add to its numbers, other values replace.</summary>
        private static void Change(JsonObject player, JsonObject changes)
        {
            lock (player)
            {
                foreach (var change in changes)
                {
                    var current = player[change.Key];
                    player[change.Key] = change.Value is JsonValue by && by.TryGetValue<long>(out var add) &&
                                         current is JsonValue was && was.TryGetValue<long>(out var number)
                        ? JsonValue.Create(number + add)
                        : change.Value?.DeepClone();
                }

                if (changes.ContainsKey("xp"))
                {
                    LevelUp(player);
                }
            }
        }

        /// <summary>
        /// What the box paths (/box/spawn, /box/{position}/...) do to the player's boxes before their answer is
        /// filled: a spawn puts the next box type in the first free slot, a tap starts its unlocking, a skip by an ad
        /// takes AdSkip off it, a skip by hard ends it, an open takes the box out and adds its answer's loot cards to
        /// the player's cards, as the additional card of an ad (/box/ad) does (the soft and the price are the answer's
        /// {"$player": changes}). Each box's timeLeft is read from the time it unlocks at, for every answer. Answer calls it
        /// under the player's lock.
        /// </summary>
        private static (int, string, string)? Box(string path, JsonObject player, JsonNode answer)
        {
            const int slots = 4;
            const long unlock = 3 * 3600 * 1000;
            const long adSkip = 30 * 60 * 1000;
            var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            var boxes = (JsonArray) player["boxes"];
            var positions = boxes.Select(b => b["position"].GetValue<int>()).ToList();
            if (path == "/box/spawn")
            {
                var free = Enumerable.Range(0, slots).Except(positions).ToList();
                if (free.Count == 0)
                {
                    return Error(400, "ValidationError", "NO_FREE_SLOT");
                }

                boxes.Add(new JsonObject {["id"] = Guid.NewGuid().ToString("N"), ["position"] = free[0], ["type"] = player["nextBoxType"]?.DeepClone()});
            }
            else if (segments.Length >= 3 && segments[0] == "box")
            {
                var box = boxes.FirstOrDefault(b => b["position"].GetValue<int>().ToString() == segments[1]);
                var action = string.Join("/", segments.Skip(2));
                var unlockAt = box?["unlockAt"]?.GetValue<long>();
                if (box == null)
                {
                    return Error(404, "NotFound", "BOX_NOT_FOUND");
                }

                if (action != "tap" && (unlockAt == null || action == "open" && unlockAt > now))
                {
                    return Error(400, "ValidationError", "BOX_LOCKED");
                }

                switch (action)
                {
                    case "tap":
                        box["unlockAt"] = now + unlock;
                        break;
                    case "skip/ad":
                        box["unlockAt"] = unlockAt - adSkip;
                        break;
                    case "skip/hard":
                        box["unlockAt"] = now;
                        break;
                    case "open":
                        boxes.Remove(box);
                        AddLootCards(player, answer);
                        break;
                }
            }
            else if (path == "/box/ad")
            {
                AddLootCards(player, answer);
            }

            foreach (var box in boxes.Where(b => b["unlockAt"] != null))
            {
                box["timeLeft"] = Math.Max(0, box["unlockAt"].GetValue<long>() - now);
            }

            return null;
        }

        /// <summary>The answer's loot cards join the player's cards.</summary>
        private static void AddLootCards(JsonObject player, JsonNode answer)
        {
            foreach (var card in answer["loot"]["cards"].AsArray())
            {
                AddTo((JsonArray) player["cards"], card["id"].GetValue<string>(), card["count"].GetValue<long>());
            }
        }

        /// <summary>A count of the id joins a list of {"id", "count"}: the entry of that id, or a new one.</summary>
        private static void AddTo(JsonArray list, string id, long count)
        {
            var held = list.FirstOrDefault(c => c["id"].GetValue<string>() == id);
            if (held != null) held["count"] = held["count"].GetValue<long>() + count;
            else if (count > 0) list.Add(new JsonObject {["id"] = id, ["count"] = count});
        }

        /// <summary>The game's player config, as answers/player/config holds it.</summary>
        private static JsonNode Config() =>
            JsonNode.Parse(File.ReadAllText(Path.Combine(Answers, "player", "config", "GET.json")))["config"]["data"];

        /// <summary>
        /// The player rises to each level of the config whose min_xp its xp has reached, and takes its health and
        /// its rewards of soft, hard and medkits.
        /// </summary>
        private static void LevelUp(JsonObject player)
        {
            foreach (var level in Config()["powerLevels"].AsArray().OrderBy(l => (long) l["level_id"]).Where(l =>
                         (long) l["level_id"] > player["level"].GetValue<long>() && (long) l["min_xp"] <= player["xp"].GetValue<long>()))
            {
                player["level"] = (long) level["level_id"];
                player["health"] = (long) level["health"];
                Change(player, new JsonObject {["soft"] = (long) level["reward_soft"], ["hard"] = (long) level["reward_hard"]});
                AddTo((JsonArray) player["equipments"], MedkitId, (long) level["reward_medkit"]);
            }
        }

        private static (int, string, string) Json(JsonNode node) => (200, node.ToJsonString(), "application/json");

        private static (int, string, string) Error(int status, string name, string typeError, string failureId = null) =>
            (status, new JsonObject {["name"] = name, ["typeError"] = typeError, ["failureId"] = failureId}.ToJsonString(),
                "application/json");

        /// <summary>Compares versions such as "0.11.0-110" number by number.</summary>
        private static int Compare(string a, string b)
        {
            long[] Parts(string v) => v.Split('.', '-').Select(p => long.TryParse(p, out var n) ? n : 0).ToArray();
            var x = Parts(a);
            var y = Parts(b);
            for (var i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                var c = (i < x.Length ? x[i] : 0).CompareTo(i < y.Length ? y[i] : 0);
                if (c != 0)
                {
                    return c;
                }
            }

            return 0;
        }
    }
}
