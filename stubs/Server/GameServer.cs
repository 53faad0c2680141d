// Stand-in for the game server (GalnoRex, /api/v1/...): sign-in, the player state (players/me) and the player commands, players kept in memory; and the backend config file on its CDN.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Server
{
    /// <summary>
    /// Answers {"data": ...} or {"error": {"code", "message"}} as the client's ResponseVO reads them. A command posts
    /// to players/me with "command" and its parameters and answers {"events": [{"name", "data"}]}, each event's data a
    /// JSON string. Calls for a player need the X-Auth-Token from a sign-in and the X-Client-Application and
    /// X-Country-Code headers. Game rules are kept plain: every purchase costs Price credits, ad rewards and community
    /// games have cooldowns, time and community games run GameSeconds, a daily reward can be claimed once a DaySeconds
    /// and an opened chest gives ChestCredits for each of its levels.
    /// </summary>
    public sealed class GameServer
    {
        private const int StartCredits = 1000;
        private const int Price = 100;
        private const int AdCooldownSeconds = 600;
        private const int GameSeconds = 3600;
        private const int DaySeconds = 86400;
        private const int ChestCredits = 25;

        private static readonly JsonSerializerOptions Wire = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
        private readonly Dictionary<string, Player> _sessions = new Dictionary<string, Player>();
        private readonly Dictionary<string, Func<Player, Request, List<object>>> _commands;

        public GameServer()
        {
            _commands = new Dictionary<string, Func<Player, Request, List<object>>>
            {
                { "clear-new-swords", ClearNewSwords },
                { "story-create", StoryCreate },
                { "episode-identify", (p, r) => Unlock(p, Id(r, "episodeId"), "episode") },
                { "sword-external-unlock", (p, r) => GiveSword(p, r, Id(r, "swordId"), 0, true) },
                { "character-meet", (p, r) => Unlock(p, Id(r, "characterId"), "character") },
                { "character-video-watch", (p, r) => Unlock(p, Id(r, "characterVideoId"), "character_video") },
                { "map-location-visit", (p, r) => Unlock(p, Id(r, "mapLocationId"), "map_location") },
                { "unlock-trophy", (p, r) => Collect(p.Trophies, "trophy", Id(r, "trophyId")) },
                { "unlock-achievement", (p, r) => Collect(p.Achievements, "achievement", Id(r, "achievementId")) },
                { "get-credits-from-ad", GetCreditsFromAd },
                { "get-sword-from-ad", GetSwordFromAd },
                { "get-reward-collection-upgrade-from-ad", (p, r) => Events(Event("rewardCollectionUpgrade", new { level = Number(r, "level"), amount = 1 })) },
                { "job-start", JobStart },
                { "job-complete-task", JobCompleteTask },
                { "job-complete", JobComplete },
                { "job-stop", JobStop },
                { "time-game-start", TimeGameStart },
                { "time-game-complete", (p, r) => EndTimeGame(p, Id(r, "timeGameId"), "timeGameCompleted", true) },
                { "time-game-stop", (p, r) => EndTimeGame(p, Id(r, "timeGameId"), "timeGameStopped", false) },
                { "time-game-shorten-with-ad", (p, r) => ShortenTimeGame(p, r, false) },
                { "time-game-shorten-with-credits", (p, r) => ShortenTimeGame(p, r, true) },
                { "community-game-start", CommunityGameStart },
                { "community-game-complete", (p, r) => Events(Event("communityGameCompleted", new { communityGameId = Id(r, "communityGameId") })) },
                { "community-game-shorten-with-ad", (p, r) => ShortenCommunityGame(p, r, false) },
                { "community-game-shorten-with-credits", (p, r) => ShortenCommunityGame(p, r, true) },
                { "buy-content-item", BuyContentItem },
                { "buy-sword", (p, r) => Pay(p).Concat(GiveSword(p, r, Id(r, "swordId"), Number(r, "level"), false)).ToList() },
                { "buy-reward-collection", BuyRewardCollection },
                { "buy-reward-collection-upgrade", (p, r) => Pay(p).Concat(Events(Event("rewardCollectionUpgrade", new { level = 1, amount = 1 }))).ToList() },
                { "reward-collection-open", RewardCollectionOpen },
                { "daily-reward-get", DailyRewardGet },
            };
        }

        /// <summary>GET /cdn/config: the config file of this folder, pointing at this server.</summary>
        public Answer Config(Request request)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "ServerFiles", "config.json");
            return new Answer(HttpStatusCode.OK, File.ReadAllText(file).Replace("{origin}", request.Origin));
        }

        /// <summary>GET information/country-code: the country of the caller's address; this machine is taken to be in the US.</summary>
        public Answer CountryCode(Request request)
        {
            return Data("US");
        }

        /// <summary>POST auth/authenticate/melvevia: one player per account (the account id the token begins with), a new session token each time.</summary>
        public Answer AuthenticateFromMelvevia(Request request)
        {
            return SignIn(request, "melvevia:" + Account(request), request.Parameters["melveviaAuthToken"]);
        }

        /// <summary>POST auth/authenticate/anonymous: one player per device uuid.</summary>
        public Answer AuthenticateAnonymous(Request request)
        {
            return SignIn(request, "anonymous:" + request.Parameters["uuid"], request.Parameters["uuid"]);
        }

        /// <summary>POST auth/verify: links the device's anonymous player to the account, which then signs in as it.</summary>
        public Answer Verify(Request request)
        {
            string uuid = request.Parameters["uuid"];
            string account = Account(request);
            if (string.IsNullOrEmpty(uuid) || string.IsNullOrEmpty(account) || !_players.ContainsKey("anonymous:" + uuid))
            {
                return Error(HttpStatusCode.BadRequest, "error.player_verification_failed", "No anonymous player " + uuid);
            }
            _players["melvevia:" + account] = _players["anonymous:" + uuid];
            return Data("verified");
        }

        /// <summary>GET players/me: the player's state.</summary>
        public Answer Me(Request request)
        {
            return ForPlayer(request, player => Data(new { state = player }));
        }

        /// <summary>POST players/me: runs the command on the player's state and answers with the events it causes.</summary>
        public Answer Command(Request request)
        {
            return ForPlayer(request, player =>
            {
                string command = request.Parameters["command"] ?? string.Empty;
                if (!_commands.ContainsKey(command))
                {
                    throw new GameError(HttpStatusCode.BadRequest, "error.http.bad_request", "Unknown command '" + command + "'");
                }
                return Data(new { events = _commands[command](player, request) });
            });
        }

        /// <summary>The account of the request's account-service token ("account id|scopes|nonce").</summary>
        private static string Account(Request request)
        {
            return (request.Parameters["melveviaAuthToken"] ?? string.Empty).Split('|')[0];
        }

        private Answer SignIn(Request request, string identity, string credential)
        {
            if (string.IsNullOrEmpty(credential))
            {
                return Error(HttpStatusCode.Unauthorized, "error.http.unauthorized", "No credential");
            }
            if (!_players.ContainsKey(identity))
            {
                _players[identity] = new Player();
            }
            string token = Guid.NewGuid().ToString("N");
            _sessions[token] = _players[identity];
            return Data(new { token, events = new List<object>() });
        }

        /// <summary>Checks the session and the client's headers, then answers for the player; a GameError becomes an error answer.</summary>
        private Answer ForPlayer(Request request, Func<Player, Answer> answer)
        {
            string token = request.Headers["X-Auth-Token"];
            if (string.IsNullOrEmpty(token))
            {
                return Error(HttpStatusCode.Unauthorized, "error.auth_token_not_found", "No X-Auth-Token");
            }
            if (!_sessions.ContainsKey(token))
            {
                return Error(HttpStatusCode.Unauthorized, "error.auth_token_invalid", "Unknown X-Auth-Token");
            }
            if (string.IsNullOrEmpty(request.Headers["X-Client-Application"]) || string.IsNullOrEmpty(request.Headers["X-Country-Code"]))
            {
                return Error(HttpStatusCode.BadRequest, "error.http.bad_request", "X-Client-Application and X-Country-Code are required");
            }
            try
            {
                return answer(_sessions[token]);
            }
            catch (GameError e)
            {
                return Error(e.Status, e.Code, e.Message);
            }
        }

        #region Commands

        private static List<object> ClearNewSwords(Player player, Request request)
        {
            player.Swords.ForEach(sword => sword.New = false);
            return Events();
        }

        private static List<object> StoryCreate(Player player, Request request)
        {
            uint storyId = Id(request, "storyId");
            string swords = request.Parameters["swordIds"] ?? string.Empty;
            StoryCombination story = player.StoryCombinations.FirstOrDefault(s => s.Id == storyId);
            if (story == null)
            {
                story = new StoryCombination { Id = storyId };
                player.StoryCombinations.Add(story);
            }
            story.Combinations.Add(swords.Replace(',', ';'));
            return Unlock(player, storyId, "story");
        }

        private static List<object> Unlock(Player player, uint id, string type)
        {
            if (!player.Unlocks.Contains(id))
            {
                player.Unlocks.Add(id);
            }
            return Events(Event("contentItemUnlock", new { contentItemId = id, type, amount = 1 }));
        }

        /// <summary>A trophy or achievement, once: a second unlock is refused with error.[trophy|achievement]_already_unlocked.</summary>
        private static List<object> Collect(List<uint> owned, string name, uint id)
        {
            if (owned.Contains(id))
            {
                throw new GameError(HttpStatusCode.BadRequest, "error." + name + "_already_unlocked", name + " " + id);
            }
            owned.Add(id);
            return Events(Event(name, new Dictionary<string, uint> { { name + "_id", id } }));
        }

        /// <summary>A new sword, or one xp more for an owned one; an external unlock of an owned sword is refused.</summary>
        private static List<object> GiveSword(Player player, Request request, uint swordId, int levelUp, bool once)
        {
            OwnedSword sword = player.Swords.FirstOrDefault(s => s.Id == swordId);
            if (sword != null && once)
            {
                throw new GameError(HttpStatusCode.BadRequest, "error.sword_already_unlocked", "sword " + swordId);
            }
            if (sword == null)
            {
                sword = new OwnedSword { Id = swordId, New = true, App = request.Headers["X-Client-Application"].Split('/')[0], Cmd = request.Parameters["command"], Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                player.Swords.Add(sword);
            }
            sword.Xp += 1;
            return Events(Event("swordUnlock", new { swordId, amount = 1, levelUp }));
        }

        private static List<object> GetCreditsFromAd(Player player, Request request)
        {
            Cooldown(player, "credits", "error.ad_credits_cool_down");
            int credits = Number(request, "credits");
            player.Credits += credits;
            return Events(Event("credits", new { amount = credits }));
        }

        private static List<object> GetSwordFromAd(Player player, Request request)
        {
            Cooldown(player, "sword", "error.ad_sword_cool_down");
            return GiveSword(player, request, Id(request, "sword"), 0, false);
        }

        /// <summary>Starts the ad cooldown, or refuses while it runs, with the seconds left as the message.</summary>
        private static void Cooldown(Player player, string reward, string code)
        {
            int left = SecondsLeft(player.AdCooldowns.TryGetValue(reward, out DateTime end) ? end : DateTime.MinValue);
            if (left > 0)
            {
                throw new GameError(HttpStatusCode.BadRequest, code, left.ToString());
            }
            player.AdCooldowns[reward] = DateTime.UtcNow.AddSeconds(AdCooldownSeconds);
        }

        private static List<object> JobStart(Player player, Request request)
        {
            uint jobId = Id(request, "jobId");
            player.Jobs.Active.RemoveAll(j => j.Id == jobId);
            player.Jobs.Active.Add(new ActiveJob { Id = jobId });
            return Events(Event("jobStarted", new { jobId }));
        }

        private static List<object> JobCompleteTask(Player player, Request request)
        {
            uint jobId = Id(request, "jobId");
            int task = Number(request, "taskNr");
            RunningJob(player, jobId).Nr = task;
            return Events(Event("jobCompletedTask", new { jobId, task }));
        }

        private static List<object> JobComplete(Player player, Request request)
        {
            uint jobId = Id(request, "jobId");
            player.Jobs.Active.Remove(RunningJob(player, jobId));
            player.Jobs.Completed.Add(jobId);
            return Events(Event("jobCompleted", new { jobId }));
        }

        private static List<object> JobStop(Player player, Request request)
        {
            uint jobId = Id(request, "jobId");
            player.Jobs.Active.Remove(RunningJob(player, jobId));
            return Events(Event("jobStopped", new { jobId }));
        }

        private static ActiveJob RunningJob(Player player, uint jobId)
        {
            ActiveJob job = player.Jobs.Active.FirstOrDefault(j => j.Id == jobId);
            if (job == null)
            {
                throw new GameError(HttpStatusCode.BadRequest, "error.job_not_active", "Job " + jobId + " is not running");
            }
            return job;
        }

        private static List<object> TimeGameStart(Player player, Request request)
        {
            uint timeGameId = Id(request, "timeGameId");
            List<uint> swordIds = (request.Parameters["swordIds"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(uint.Parse).ToList();
            player.TimeGames.Active.RemoveAll(g => g.Id == timeGameId);
            player.TimeGames.Active.Add(new ActiveTimeGame { Id = timeGameId, SwordIds = swordIds, End = DateTime.UtcNow.AddSeconds(GameSeconds) });
            return Events(Event("timeGameStarted", new { timeGameId, duration = GameSeconds }));
        }

        private static List<object> EndTimeGame(Player player, uint timeGameId, string eventName, bool completed)
        {
            ActiveTimeGame game = TimeGame(player, timeGameId);
            player.TimeGames.Active.Remove(game);
            if (completed)
            {
                player.TimeGames.Completed.Add(timeGameId);
            }
            return Events(Event(eventName, new { timeGameId }));
        }

        private static List<object> ShortenTimeGame(Player player, Request request, bool withCredits)
        {
            uint timeGameId = Id(request, "timeGameId");
            ActiveTimeGame game = TimeGame(player, timeGameId);
            List<object> events = withCredits ? Pay(player) : Events();
            game.End = DateTime.UtcNow;
            game.TimesShortened += 1;
            events.Add(Event("timeGameShortened", new { timeGameId, duration = 0 }));
            return events;
        }

        private static ActiveTimeGame TimeGame(Player player, uint timeGameId)
        {
            ActiveTimeGame game = player.TimeGames.Active.FirstOrDefault(g => g.Id == timeGameId);
            if (game == null)
            {
                throw new GameError(HttpStatusCode.BadRequest, "error.time_game_not_active", "Time game " + timeGameId + " is not running");
            }
            return game;
        }

        /// <summary>Refused with error.community_game_cool_down (the seconds left) while the game's last run lasts.</summary>
        private static List<object> CommunityGameStart(Player player, Request request)
        {
            uint communityGameId = Id(request, "communityGameId");
            int score = Number(request, "score");
            CommunityGame game = player.CommunityGames.FirstOrDefault(g => g.Id == communityGameId);
            if (game != null && game.Duration > 0)
            {
                throw new GameError(HttpStatusCode.BadRequest, "error.community_game_cool_down", game.Duration.ToString());
            }
            if (game == null)
            {
                game = new CommunityGame { Id = communityGameId };
                player.CommunityGames.Add(game);
            }
            game.End = DateTime.UtcNow.AddSeconds(GameSeconds);
            game.Score = score;
            game.Plays += 1;
            game.TimesShortened = 0;
            return Events(Event("communityGameStarted", new { communityGameId, duration = GameSeconds, score }));
        }

        private static List<object> ShortenCommunityGame(Player player, Request request, bool withCredits)
        {
            uint communityGameId = Id(request, "communityGameId");
            CommunityGame game = player.CommunityGames.FirstOrDefault(g => g.Id == communityGameId);
            if (game == null)
            {
                throw new GameError(HttpStatusCode.BadRequest, "error.community_game_not_active", "Community game " + communityGameId + " was never played");
            }
            List<object> events = withCredits ? Pay(player) : Events();
            game.End = DateTime.UtcNow;
            game.TimesShortened += 1;
            events.Add(Event("communityGameShortened", new { communityGameId, duration = 0 }));
            return events;
        }

        private static List<object> BuyContentItem(Player player, Request request)
        {
            uint contentItemId = Id(request, "contentItemId");
            List<object> events = Pay(player);
            if (!player.Unlocks.Contains(contentItemId))
            {
                player.Unlocks.Add(contentItemId);
            }
            events.Add(Event("contentItemUnlock", new { contentItemId, amount = 1 }));
            return events;
        }

        private static List<object> BuyRewardCollection(Player player, Request request)
        {
            uint rewardCollectionId = Id(request, "rewardCollectionId");
            int level = Number(request, "level");
            List<object> events = Pay(player);
            // One entry per chest id, of the level it was first bought at, as the game keeps them.
            RewardCollection collection = player.RewardCollections.FirstOrDefault(c => c.Id == rewardCollectionId);
            if (collection == null)
            {
                collection = new RewardCollection { Id = rewardCollectionId, Level = level };
                player.RewardCollections.Add(collection);
            }
            collection.Amount += 1;
            events.Add(Event("rewardCollection", new { rewardCollectionId, level = collection.Level, amount = 1 }));
            return events;
        }

        /// <summary>
        /// Opens one of the player's chests of the id: the chest goes (a rewardCollection event of amount -1) and
        /// ChestCredits for each level come, of the upgraded level when an upgrade is given. Refused with
        /// error.reward_collection_not_owned when the player holds no such chest.
        /// </summary>
        private static List<object> RewardCollectionOpen(Player player, Request request)
        {
            uint rewardCollectionId = Id(request, "rewardCollectionId");
            int level = Number(request, "level");
            RewardCollection collection = player.RewardCollections.FirstOrDefault(c => c.Id == rewardCollectionId && c.Amount > 0);
            if (collection == null)
            {
                throw new GameError(HttpStatusCode.BadRequest, "error.reward_collection_not_owned", "No chest " + rewardCollectionId);
            }
            int opened = string.IsNullOrEmpty(request.Parameters["upgrade"]) ? level : Number(request, "upgrade");
            collection.Amount -= 1;
            player.Credits += ChestCredits * opened;
            return Events(Event("rewardCollection", new { rewardCollectionId, level, amount = -1 }),
                Event("credits", new { amount = ChestCredits * opened }));
        }

        /// <summary>
        /// The reward in the slot of the daily reward (its content file), then the next step; refused with
        /// error.daily_reward_cool_down (the seconds left) until DaySeconds have passed since the last claim, and with
        /// error.http.bad_request for a slot the daily reward does not have.
        /// </summary>
        private static List<object> DailyRewardGet(Player player, Request request)
        {
            uint dailyRewardId = Id(request, "dailyRewardId");
            int slot = Number(request, "slot");
            DailyReward daily = player.DailyReward;
            if (daily.Duration > 0)
            {
                throw new GameError(HttpStatusCode.BadRequest, "error.daily_reward_cool_down", daily.Duration.ToString());
            }
            JsonElement reward = SlotReward(dailyRewardId, slot);
            uint id = reward.GetProperty("id").GetUInt32();
            string type = reward.GetProperty("type").GetString();
            List<object> events = type == "sword" ? GiveSword(player, request, id, 0, false) : Unlock(player, id, type);
            int step = daily.Step;
            daily.Id = dailyRewardId;
            daily.Step = step + 1;
            daily.Count += 1;
            daily.End = DateTime.UtcNow.AddSeconds(DaySeconds);
            events.Add(Event("dailyReward", new { dailyRewardId, step, nextStep = daily.Step, duration = DaySeconds }));
            return events;
        }

        private static JsonElement SlotReward(uint dailyRewardId, int slot)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "ServerFiles", "content", "daily_reward.json");
            foreach (JsonElement daily in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateArray())
            {
                if (daily.GetProperty("id").GetUInt32() != dailyRewardId)
                {
                    continue;
                }
                foreach (JsonElement entry in daily.GetProperty("slots").EnumerateArray())
                {
                    if (entry.GetProperty("slotNumber").GetInt32() == slot)
                    {
                        return entry.GetProperty("reward").Clone();
                    }
                }
            }
            throw new GameError(HttpStatusCode.BadRequest, "error.http.bad_request", "No slot " + slot + " in daily reward " + dailyRewardId);
        }

        /// <summary>Takes Price credits, or refuses with error.not_enough_credits.</summary>
        private static List<object> Pay(Player player)
        {
            if (player.Credits < Price)
            {
                throw new GameError(HttpStatusCode.BadRequest, "error.not_enough_credits", "Costs " + Price + ", has " + player.Credits);
            }
            player.Credits -= Price;
            return Events(Event("credits", new { amount = -Price }));
        }

        #endregion

        #region Wire

        private static uint Id(Request request, string name)
        {
            if (!uint.TryParse(request.Parameters[name], out uint id))
            {
                throw new GameError(HttpStatusCode.BadRequest, "error.http.bad_request", "Parameter " + name + " is missing or not an id");
            }
            return id;
        }

        private static int Number(Request request, string name)
        {
            if (!int.TryParse(request.Parameters[name], out int number))
            {
                throw new GameError(HttpStatusCode.BadRequest, "error.http.bad_request", "Parameter " + name + " is missing or not a number");
            }
            return number;
        }

        private static List<object> Events(params object[] events)
        {
            return events.ToList();
        }

        private static object Event(string name, object data)
        {
            return new { name, data = JsonSerializer.Serialize(data, Wire) };
        }

        private static Answer Data(object data)
        {
            return new Answer(HttpStatusCode.OK, JsonSerializer.Serialize(new { data }, Wire));
        }

        private static Answer Error(HttpStatusCode status, string code, string message)
        {
            return new Answer(status, JsonSerializer.Serialize(new { error = new { code, message } }, Wire));
        }

        private static int SecondsLeft(DateTime end)
        {
            return Math.Max(0, (int)Math.Ceiling((end - DateTime.UtcNow).TotalSeconds));
        }

        private sealed class GameError : Exception
        {
            public GameError(HttpStatusCode status, string code, string message) : base(message)
            {
                Status = status;
                Code = code;
            }

            public HttpStatusCode Status { get; }

            public string Code { get; }
        }

        #endregion

        #region Player state, as players/me sends it

        private sealed class Player
        {
            public int Level { get; set; } = 1;
            public int Credits { get; set; } = StartCredits;
            public List<OwnedSword> Swords { get; } = new List<OwnedSword>();
            public Jobs Jobs { get; } = new Jobs();
            public List<StoryCombination> StoryCombinations { get; } = new List<StoryCombination>();
            public List<RewardCollection> RewardCollections { get; } = new List<RewardCollection>();
            public TimeGames TimeGames { get; } = new TimeGames();
            public List<CommunityGame> CommunityGames { get; } = new List<CommunityGame>();
            public List<uint> Trophies { get; } = new List<uint>();
            public List<uint> Achievements { get; } = new List<uint>();
            public List<uint> Unlocks { get; } = new List<uint>();
            public DailyReward DailyReward { get; } = new DailyReward();
            [JsonIgnore] public Dictionary<string, DateTime> AdCooldowns { get; } = new Dictionary<string, DateTime>();
        }

        private sealed class OwnedSword
        {
            public uint Id { get; set; }
            public int Xp { get; set; }
            public bool New { get; set; }
            public string App { get; set; }
            public string Cmd { get; set; }
            public long Time { get; set; }
        }

        private sealed class Jobs
        {
            public List<ActiveJob> Active { get; } = new List<ActiveJob>();
            public List<uint> Completed { get; } = new List<uint>();
        }

        private sealed class ActiveJob
        {
            public uint Id { get; set; }
            public int Nr { get; set; }
        }

        private sealed class StoryCombination
        {
            public uint Id { get; set; }
            public List<string> Combinations { get; } = new List<string>();
        }

        private sealed class RewardCollection
        {
            public uint Id { get; set; }
            public int Level { get; set; }
            public int Amount { get; set; }
        }

        private sealed class TimeGames
        {
            public List<ActiveTimeGame> Active { get; } = new List<ActiveTimeGame>();
            public List<uint> Completed { get; } = new List<uint>();
        }

        /// <summary>Duration: the seconds left.</summary>
        private sealed class ActiveTimeGame
        {
            public uint Id { get; set; }
            public List<uint> SwordIds { get; set; }
            public int Duration => SecondsLeft(End);
            public int TimesShortened { get; set; }
            [JsonIgnore] public DateTime End { get; set; }
        }

        /// <summary>Id: the reward last claimed (0 before the first); Duration: the seconds left until the next claim.</summary>
        private sealed class DailyReward
        {
            public uint Id { get; set; }
            public int Step { get; set; }
            public int Duration => SecondsLeft(End);
            public int Count { get; set; }
            [JsonIgnore] public DateTime End { get; set; }
        }

        /// <summary>Duration: the seconds left of the last run, which is also the game's cooldown.</summary>
        private sealed class CommunityGame
        {
            public uint Id { get; set; }
            public int Duration => SecondsLeft(End);
            public int TimesShortened { get; set; }
            public int Score { get; set; }
            public int Plays { get; set; }
            [JsonIgnore] public DateTime End { get; set; }
        }

        #endregion
    }
}
