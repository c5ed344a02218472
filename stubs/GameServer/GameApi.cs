// Stand-in for the game's server: the 14 API endpoints that Api.cs calls, in-memory users and the master data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    /// <summary>
    /// Flags go out as 0/1 (Utility.ChangeBoolItem reads only 1 as true), ids and counts as numbers,
    /// except user/title's "chara", whose ids are JSON strings (Api.CallGetUserNowState casts each to string).
    /// </summary>
    internal sealed class GameApi
    {
        public const string CODE_OK = "200";
        public const string CODE_BAD_REQUEST = "400";
        public const string CODE_NOT_FOUND = "404";
        public const string CODE_AUTH = "3002"; // Define.ERROR_CODE_3002: unknown uuid or auth_token

        readonly Master master;
        readonly Dictionary<string, User> byUuid = new Dictionary<string, User>();
        readonly Dictionary<string, User> byToken = new Dictionary<string, User>();
        readonly Dictionary<string, Func<JsonElement, object>> endpoints;
        readonly object gate = new object();

        readonly string usersPath;
        static readonly JsonSerializerOptions usersOptions = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>usersPath: where the users are kept between runs (null: in memory only).</summary>
        public GameApi(string masterPath, string usersPath = null)
        {
            var options = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower, IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip };
            master = JsonSerializer.Deserialize<Master>(File.ReadAllText(masterPath), options);
            this.usersPath = usersPath;
            if (usersPath != null && File.Exists(usersPath))
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, User>>(File.ReadAllText(usersPath), usersOptions))
                {
                    byUuid[pair.Key] = pair.Value;
                    byToken[pair.Value.Token] = pair.Value;
                }
            endpoints = new Dictionary<string, Func<JsonElement, object>>
            {
                ["user/create"] = Create,
                ["user/login"] = Login,
                ["user/title"] = a => Title(UserOf(a)),
                ["system/getterms"] = a => new { terms = master.Terms },
                ["system/authcheck"] = a => { UserOf(a); return new { check = 0 }; },
                ["search/getstageinfo"] = a => StageInfo(UserOf(a), StageOf(a)),
                ["search/searchresult"] = a => SearchResult(UserOf(a), StageOf(a), Int(a, "chara_id"), Int(a, "chara_size")),
                ["search/updateuserbattle"] = a => { UserOf(a).Wins[StageOf(a).Id] = Math.Clamp(Int(a, "win_num"), 0, 999999); return new { }; },
                ["search/updateuserstagekeychara"] = a => UpdateKeyChara(UserOf(a), StageOf(a), Int(a, "key_flag_num")),
                ["user/updatestage"] = a => UpdateStage(UserOf(a), Int(a, "stage_id")),
                ["user/getuserstatus"] = a => Status(UserOf(a)),
                ["search/updatehokori"] = a => { UserOf(a).Hokori = Math.Clamp(Int(a, "hokori"), 0, 999999); return new { }; },
                ["user/updatetutorialflag"] = a => { UserOf(a).Tutorial = true; return new { }; },
                ["user/getbookinfo"] = a => Book(UserOf(a)),
            };
        }

        /// <summary>Answers one request body for an endpoint ("user/login" ...) with the response JSON.</summary>
        public string Answer(string endpoint, string body)
        {
            lock (gate)
            {
                try
                {
                    if (!endpoints.TryGetValue(endpoint, out var call)) throw new ApiError(CODE_NOT_FOUND, "unknown endpoint " + endpoint);
                    JsonElement action;
                    using (var doc = JsonDocument.Parse(body)) action = doc.RootElement.GetProperty("action").Clone();
                    var answer = JsonSerializer.Serialize(new { common = new { code = CODE_OK }, action = call(action) });
                    if (usersPath != null) File.WriteAllText(usersPath, JsonSerializer.Serialize(byUuid, usersOptions));
                    return answer;
                }
                catch (ApiError e) { return ErrorJson(e.Code, e.Message); }
                catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException || e is FormatException || e is OverflowException)
                {
                    return ErrorJson(CODE_BAD_REQUEST, e.Message);
                }
            }
        }

        public static string ErrorJson(string code, string message)
        {
            return JsonSerializer.Serialize(new { common = new { code, message }, action = new { } });
        }

        object Create(JsonElement a)
        {
            string uuid = Str(a, "uuid");
            if (uuid.Length == 0 || byUuid.ContainsKey(uuid)) throw new ApiError(CODE_BAD_REQUEST, "uuid empty or taken");
            var user = new User();
            byUuid[uuid] = user;
            return new { auth_token = NewToken(user) };
        }

        object Login(JsonElement a)
        {
            if (!byUuid.TryGetValue(Str(a, "uuid"), out var user)) throw new ApiError(CODE_AUTH, "unknown uuid");
            byToken.Remove(user.Token);
            return new { auth_token = NewToken(user) };
        }

        object Title(User u)
        {
            // A user owning no character gets no "chara" key (Api.CallGetUserNowState reads it only when present).
            if (u.Charas.Count == 0) return new { stage = u.TitleStage };
            return new { stage = u.TitleStage, chara = u.Charas.Keys.Select(id => id.ToString()).ToList() };
        }

        object StageInfo(User u, Stage s)
        {
            if (s.Id > u.Stage) throw new ApiError(CODE_BAD_REQUEST, "stage " + s.Id + " not released");
            u.TitleStage = s.Id;
            var stageKey = new Dictionary<string, int>();
            var userKey = new Dictionary<string, int>();
            for (int i = 1; i <= s.KeyChara.Length; i++)
            {
                stageKey[i.ToString()] = s.KeyChara[i - 1];
                userKey[i.ToString()] = u.Keys.Contains((s.Id, i)) ? 1 : 0;
            }
            var condition = new Dictionary<string, object>();
            var spot = new Dictionary<string, object>();
            foreach (var f in s.Furniture)
            {
                if (f.BeforeCondition != 0)
                    condition[f.Id.ToString()] = new { before_condition_id = f.BeforeCondition, after_condition_id = f.AfterCondition, default_condition_id = f.DefaultCondition };
                spot[f.Id.ToString()] = new
                {
                    chara = f.Chara.Where(c => c.After == 0 || u.Charas.ContainsKey(c.After))
                        .Select(c => new { m_chara_id = c.Id, encounter_rate = c.EncounterRate, condition_id = c.ConditionId }).ToList()
                };
            }
            return new
            {
                enemy = s.Enemy.Select(e => new { enemy_power = e.Power, is_get_reward = e.Reward != 0 ? 1 : 0, m_chara_id = e.Reward }).ToList(),
                user_battle = new { battle_win_num = u.Wins.GetValueOrDefault(s.Id) },
                stage_key_chara = stageKey,
                key_chara = userKey,
                condition,
                spot_chara = spot,
            };
        }

        object SearchResult(User u, Stage s, int charaId, int size)
        {
            if (!master.Characters.Any(c => c.Id == charaId)) throw new ApiError(CODE_BAD_REQUEST, "unknown chara " + charaId);
            if (size < 1 || size > 100) throw new ApiError(CODE_BAD_REQUEST, "chara_size out of 1..100");
            bool first = !u.Charas.TryGetValue(charaId, out var owned);
            if (first) u.Charas[charaId] = owned = new Owned { MinSize = size, MaxSize = size };
            owned.Stock++;
            owned.MinSize = Math.Min(owned.MinSize, size);
            owned.MaxSize = Math.Max(owned.MaxSize, size);
            // Spot characters that appear once this one is found ("after" in the master data).
            var unlocked = !first ? new List<object>() : s.Furniture.SelectMany(f => f.Chara.Where(c => c.After == charaId)
                .Select(c => (object)new { chara_id = c.Id, encounter_rate = c.EncounterRate, condition_id = c.ConditionId, spot_id = f.Id })).ToList();
            return new { chara_flag = first ? 1 : 0, chara_stock = owned.Stock, spot_chara = unlocked };
        }

        object UpdateKeyChara(User u, Stage s, int key)
        {
            if (key < 1 || key > s.KeyChara.Length || !u.Charas.ContainsKey(s.KeyChara[key - 1]))
                throw new ApiError(CODE_BAD_REQUEST, "key " + key + " of stage " + s.Id + " not found or not owned");
            u.Keys.Add((s.Id, key));
            return new { stage_clear_flag = AllKeys(u, s) ? 1 : 0, user_stage = u.Stage };
        }

        /// <summary>Opens stage_id when it is the next one and all key characters of the user's stage are flagged.</summary>
        object UpdateStage(User u, int stageId)
        {
            if (stageId > u.Stage)
            {
                if (stageId != u.Stage + 1 || !master.Stages.Any(s => s.Id == stageId) || !AllKeys(u, StageById(u.Stage)))
                    throw new ApiError(CODE_BAD_REQUEST, "stage " + stageId + " cannot be opened");
                u.Stage = stageId;
            }
            return new { };
        }

        object Status(User u)
        {
            var current = StageById(u.Stage);
            var keyChara = new Dictionary<string, int>();
            for (int i = 1; i <= current.KeyChara.Length; i++)
                keyChara[current.KeyChara[i - 1].ToString()] = u.Keys.Contains((current.Id, i)) ? 1 : 0;
            return new
            {
                user_data = new { user_hokori_num = u.Hokori, user_stage = u.Stage, user_title_stage_id = u.TitleStage, user_tutorial_flag = u.Tutorial ? 1 : 0 },
                user_chara = master.Stages.Select(s => new
                {
                    stage_id = s.Id,
                    stage_chara_num = master.Characters.Count(c => c.Stage == s.Id),
                    user_chara_num = master.Characters.Count(c => c.Stage == s.Id && u.Charas.ContainsKey(c.Id)),
                }).ToList(),
                user_key_chara = keyChara,
            };
        }

        /// <summary>Every character in master order (the client indexes the book by id % 100); not owned: stock 0.</summary>
        object Book(User u)
        {
            return new
            {
                book = master.Characters.Select(c =>
                {
                    u.Charas.TryGetValue(c.Id, out var o);
                    return new { m_chara_id = c.Id, chara_stock = o?.Stock ?? 0, check_flag = o != null ? 1 : 0, max_size = o?.MaxSize ?? 0, min_size = o?.MinSize ?? 0 };
                }).ToList()
            };
        }

        string NewToken(User user)
        {
            user.Token = Guid.NewGuid().ToString("N");
            byToken[user.Token] = user;
            return user.Token;
        }

        User UserOf(JsonElement a)
        {
            if (!a.TryGetProperty("auth_token", out var t) || t.ValueKind != JsonValueKind.String || !byToken.TryGetValue(t.GetString(), out var user))
                throw new ApiError(CODE_AUTH, "unknown auth_token");
            return user;
        }

        Stage StageOf(JsonElement a)
        {
            int id = Int(a, "stage_id");
            return master.Stages.FirstOrDefault(s => s.Id == id) ?? throw new ApiError(CODE_BAD_REQUEST, "unknown stage " + id);
        }

        Stage StageById(int id) => master.Stages.First(s => s.Id == id);

        static bool AllKeys(User u, Stage s) => Enumerable.Range(1, s.KeyChara.Length).All(k => u.Keys.Contains((s.Id, k)));

        static string Str(JsonElement a, string key) => a.GetProperty(key).GetString();

        /// <summary>A number or a numeric string, as the client's int.Parse(x.ToString()) would take it.</summary>
        static int Int(JsonElement a, string key)
        {
            var v = a.GetProperty(key);
            return v.ValueKind == JsonValueKind.String ? int.Parse(v.GetString()) : v.GetInt32();
        }

        sealed class ApiError : Exception
        {
            public readonly string Code;
            public ApiError(string code, string message) : base(message) { Code = code; }
        }

        sealed class User
        {
            public string Token;
            public int Stage = 1, TitleStage = 1, Hokori;
            public bool Tutorial;
            public Dictionary<int, Owned> Charas = new Dictionary<int, Owned>();
            public HashSet<(int stage, int key)> Keys = new HashSet<(int, int)>();
            public Dictionary<int, int> Wins = new Dictionary<int, int>();
        }

        sealed class Owned { public int Stock, MinSize, MaxSize; }

        // MasterData.json (snake_case keys).
        sealed class Master { public string Terms; public List<Chara> Characters; public List<Stage> Stages; }
        sealed class Chara { public int Id, Stage; }
        sealed class Stage { public int Id; public int[] KeyChara; public List<Boss> Enemy; public List<Furniture> Furniture; }
        sealed class Boss { public int Power, Reward; }
        sealed class Furniture { public int Id, BeforeCondition, AfterCondition, DefaultCondition = 1; public List<Spot> Chara; }
        sealed class Spot { public int Id, EncounterRate, ConditionId = 1, After; }
    }
}
