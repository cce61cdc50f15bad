/*
 * Wraps the calls to the game's remote user service. Each request carries an "m" method name, is
 * sent through HttpRequestMaster.Request, and has its typed response handled in a callback. Player
 * names travel as Base64 of UTF-8 and are decoded on arrival, except entries whose sid equals the
 * local User.SID, which get the local name instead. Responses with a TokenData update User.SID
 * through OnRequestFinished. TournamentUpdateToken is bumped after player, extended player and
 * score responses. The response classes below fill themselves from a Hashtable through Apply
 * overrides that call the base first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Remote
{
	public static class Server
	{
		/// <summary>
		/// Multicast list of callbacks for the one GetPlayerData request in flight. It is non-null
		/// exactly while that request is pending.
		/// </summary>
		private static Action<PlayerData> OnPlayerData;

		public static int TournamentUpdateToken = 0;
		public static bool IsRequestSended { get { return OnPlayerData != null; } }

		public static void GetPlayerData(int sid, Action<PlayerData> onSuccess)
		{
			GetPlayerData(sid, string.Empty, onSuccess);
		}

		public static void GetPlayerData(string uid, Action<PlayerData> onSuccess)
		{
			GetPlayerData(0, uid, onSuccess);
		}

		public static void GetPlayerData(int sid, string uid, Action<PlayerData> onSuccess)
		{
			if (onSuccess == null) return;
			// When a request is already pending, the new callback joins it and receives that
			// request's data, even if sid or uid differ.
			if (OnPlayerData != null)
			{
				OnPlayerData += onSuccess;
				return;
			}
			OnPlayerData = onSuccess;

			string procedure = "GetUserData";
			Dictionary<string, object> requestParams = new Dictionary<string, object>
			{
				{"m", "M_GET_BASE_USER"},
				{"sid", sid},
				{"uid", uid},
			};

			HttpRequestMaster.Request<PlayerData>(procedure, requestParams, data =>
			{
				// Names are fixed and User.SID is updated before any callback runs, so callbacks
				// see decoded names and the new SID.
				FixedNames(data);
				OnRequestFinished(data);
				TournamentUpdateToken++;
				if (OnPlayerData != null)
				{
					// The list is cleared before the call, so a callback that calls GetPlayerData
					// again starts a fresh request and does not join the finished one.
					Action<PlayerData> callback = OnPlayerData;
					OnPlayerData = null;
					callback(data);
				}
			});
		}

		public static void GetExtendedPlayerData(int sid, Action<ExtendedPlayerData> onSuccess)
		{
			GetExtendedPlayerData(sid, string.Empty, onSuccess);
		}

		public static void GetExtendedPlayerData(string uid, Action<ExtendedPlayerData> onSuccess)
		{
			GetExtendedPlayerData(0, uid, onSuccess);
		}

		public static void GetExtendedPlayerData(int sid, string uid, Action<ExtendedPlayerData> onSuccess)
		{
			// Needs a server id or a uid. Without both, no request is sent and no callback runs.
			if (sid == 0 && string.IsNullOrEmpty(uid)) return;
			if (onSuccess == null) return;
			// Appending OnRequestFinished makes the response's sid overwrite User.SID after the
			// caller's callback has run.
			onSuccess += OnRequestFinished;
			Dictionary<string, object> requestParams = new Dictionary<string, object>
			{
				{"m", "M_GET_EXTENDED_USER_DATA"},
				{"sid", sid},
				{"uid", uid},
			};

			HttpRequestMaster.Request<ExtendedPlayerData>("GetUserData", requestParams, data =>
			{
				FixedNames(data);
				TournamentUpdateToken++;
				onSuccess(data);
			});
		}

		public static void SetPlayerData(PlayerData data, Action<TokenData> onSuccess)
		{
			// A player with sid 0 is never sent. With no caller callback, OnRequestFinished alone
			// still handles the response.
			if (data.sid == 0) return;
			if (onSuccess != null)
			{
				onSuccess += OnRequestFinished;
			}
			else
			{
				onSuccess = OnRequestFinished;
			}
			Dictionary<string, object> requestParams = data.ToRequestParam();
			requestParams.Add("m", "M_SET_BASE_USER");
			HttpRequestMaster.Request<TokenData>("GetUserData", requestParams, onSuccess);
		}

		public static void SetExtendedPlayerData(ExtendedPlayerData data, Action<TokenData> onSuccess)
		{
			if (data.sid == 0) return;
			if (onSuccess != null)
			{
				onSuccess += OnRequestFinished;
			}
			else
			{
				onSuccess = OnRequestFinished;
			}
			Dictionary<string, object> requestParams = data.ToRequestParam();
			requestParams.Add("m", "M_SET_EXTENDED_USER_DATA");
			HttpRequestMaster.Request<TokenData>("GetUserData", requestParams, onSuccess);
		}

		public static void SubmitScore(int sid, int score)
		{
			SubmitScore(sid, string.Empty, score, null);
		}

		public static void SubmitScore(int sid, int score, Action<TournamentInfo> onSuccess)
		{
			SubmitScore(sid, string.Empty, score, onSuccess);
		}

		public static void SubmitScore(string uid, int score, Action<TournamentInfo> onSuccess)
		{
			SubmitScore(0, uid, score, onSuccess);
		}

		public static void SubmitScore(int sid, string uid, int score, Action<TournamentInfo> onSuccess)
		{
			// The overloads pass 0 or an empty string for the missing identifier, so at least one
			// must be set.
			if (sid == 0 && string.IsNullOrEmpty(uid)) return;
			Dictionary<string, object> requestParams = new Dictionary<string, object>()
			{
				{"m", "M_SUBMIT_SCORE"},
				{"sid", sid},
				{"uid", uid},
				{"score", score},
			};

			HttpRequestMaster.Request<TournamentInfo>("M_SUBMIT_SCORE", requestParams, data =>
			{
				if (data == null) { return; }
				if (data.top_tournament != null)
				{
					FixedName(data.top_tournament);
				}
				if (data.winner != null)
				{
					// The local player's own entry shows the local name and is not decoded from
					// the server copy.
					if (data.winner.sid == User.SID.value)
					{
						data.winner.name = User.Name.value;
					}
					else
					{
						data.winner.name = DecodeName(data.winner.name);
					}
				}
				// The latest tournament result replaces the one stored in User.data before the
				// caller is notified.
				User.data.tournament = data;
				TournamentUpdateToken++;
				if (onSuccess != null) { onSuccess(data); }
			});
		}

		public static void GetNews(int launch, int version, NewsLanguage lng, Action<NewsList> onSuccess)
		{
			Dictionary<string, object> requestParams = new Dictionary<string, object>()
			{
				{"m", "M_GET_NEWS"},
				{"os", 0},
				{"v", version},
				{"launch", launch},
				{"lng", (int)lng},
			};

			HttpRequestMaster.Request<NewsList>("M_GET_NEWS", requestParams, data =>
			{
				if (data == null) { return; }
				// Captions and texts arrive Base64-encoded like names. A value that is not Base64
				// makes FromBase64String throw inside this callback.
				for (int i = 0; i < data.News.Length; i++)
				{
					data.News[i].caption = DecodeName(data.News[i].caption);
					data.News[i].text = DecodeName(data.News[i].text);
				}
				if (onSuccess != null) { onSuccess(data); }
			});
		}

		internal static string EncodeName(string name)
		{
			// Truncation counts UTF-16 characters before encoding, so a 40-character name keeps
			// its first 30. A 5-byte UTF-8 name becomes 8 Base64 characters.
			if (name.Length > 30)
			{
				name = name.Substring(0, 30);
			}
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(name);
			return System.Convert.ToBase64String(bytes);
		}

		internal static string DecodeName(string name)
		{
			// Throws FormatException when the input is not valid Base64.
			byte[] bytes = System.Convert.FromBase64String(name);
			return System.Text.Encoding.UTF8.GetString(bytes);
		}

		internal static void FixedNames(PlayerData data)
		{
			if (data.top_league1 != null)
			{
				FixedName(data.top_league1);
			}
			if (data.top_league2 != null)
			{
				FixedName(data.top_league2);
			}
			if (data.top_league3 != null)
			{
				FixedName(data.top_league3);
			}
			if (data.tournament != null)
			{
				if (data.tournament.top_tournament != null)
				{
					FixedName(data.tournament.top_tournament);
				}
				if (data.tournament.winner != null)
				{
					if (data.tournament.winner.sid == User.SID.value)
					{
						data.tournament.winner.name = User.Name.value;
					}
					else
					{
						data.tournament.winner.name = DecodeName(data.tournament.winner.name);
					}
				}
			}
		}
		internal static void FixedName(UserData[] items)
		{
			for (int i = 0; i < items.Length; i++)
			{
				// Each entry's name is either swapped for the local name or decoded once, so
				// calling this twice on the same array would decode already-decoded names.
				if (items[i].sid == User.SID.value)
				{
					items[i].name = User.Name.value;
				}
				else
				{
					items[i].name = DecodeName(items[i].name);
				}
			}
		}

		private static void OnRequestFinished(TokenData token)
		{
			// The sid that comes back from the server becomes the local player's SID.
			User.SID.value = token.sid;
		}
	}



	[Serializable]
    public class TokenData: ServerResponce
    {
        public int sid;
        public int token;

        public override void Apply(Hashtable hash)
        {
            base.Apply(hash);
            sid = hash.ToInt("sid");
            token = hash.ToInt("token");
        }
    }

    [Serializable]
    public class UserData : TokenData
    {
        public string name;
        public int glike;
        public int slike;
        public int blike;
        public int score;

        public override void Apply(Hashtable hash)
        {
            base.Apply(hash);
            name = hash.ToStr("name");
            glike = hash.ToInt("glike");
            slike = hash.ToInt("slike");
            blike = hash.ToInt("blike");
            score = hash.ToInt("score");
        }

        /// <summary>
        /// Получить список пользователей по ключу (лиги, соревнование)
        /// </summary>
        public static UserData[] GetUsers(string key, Hashtable hash)
        {
            // A missing key yields an empty array, not null, so callers can loop over the result
            // directly.
            if (hash.ContainsKey(key))
            {
                Hashtable[] array = hash[key].ToArrayAs<Hashtable>();
                UserData[] data = new UserData[array.Length];
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = new UserData();
                    data[i].Apply(array[i]);
                }
                return data;
            }
            else
            {
                return new UserData[] { };
            }
        }
    }

    [Serializable]
    public class PlayerData : UserData
    {
        public string uid;
        public int callanex;
        public int gold;
        public int pm;
        public string ava_head;
        public string ava_tors;
        public int ava_sex;
        public UserData[] top_league1;
        public UserData[] top_league2;
        public UserData[] top_league3;
        public TournamentInfo tournament;

        public string progress;
        public bool puzzle;

        internal virtual Dictionary<string, object> ToRequestParam()
        {
            string newName = name;
            // An empty name or the name "Player" is swapped for a generated one in the request
            // only. The name field itself keeps its value.
            if (string.IsNullOrEmpty(newName) || newName == "Player")
            {
                newName = MarkovNameGenerator.GetName();
            }
            // The name is Base64-encoded here, matching DecodeName on the way back in.
            Dictionary<string, object> requestParam = new Dictionary<string, object>{
                {"token", token},
                {"sid", sid},
                {"uid", uid},
                {"name", Server.EncodeName(newName)},
                {"callanex", callanex},
                {"gold", gold},
                {"pm", pm},
                {"ava_head", ava_head},
                {"ava_tors", ava_tors},
                {"ava_sex", ava_sex},
                {"progress", progress},
                {"puzzle", puzzle ? 1 : 0},
            };
            return requestParam;
        }

        public override void Apply(Hashtable hash)
        {
            base.Apply(hash);
            uid = hash.ToStr("uid");
            callanex = hash.ToInt("callanex");
            gold = hash.ToInt("gold");
            pm = hash.ToInt("pm");
            ava_head = hash.ToStr("ava_head", "head_01");
            ava_tors = hash.ToStr("ava_tors", "body_01");
            ava_sex = hash.ToInt("ava_sex");
            // Only the value 1 counts as true, matching the 1 or 0 that ToRequestParam sends.
            puzzle = hash.ToInt("puzzle")==1;
            top_league1 = UserData.GetUsers("top_league1", hash);
            top_league2 = UserData.GetUsers("top_league2", hash);
            top_league3 = UserData.GetUsers("top_league3", hash);

            // The tournament is replaced only when the key is present. Otherwise the field keeps
            // what it held before.
            if (hash.ContainsKey("tournament"))
            {
                tournament = new TournamentInfo();
                tournament.Apply((hash["tournament"] as Hashtable));
            }
        }
    }

    [Serializable]
    public class ExtendedPlayerData: PlayerData
    {
        public string pq;

        internal override Dictionary<string, object> ToRequestParam()
        {
            Dictionary<string, object> requestParam = base.ToRequestParam();
            requestParam.Add("pq", pq);
            return requestParam;
        }

        public override void Apply(Hashtable hash)
        {
            base.Apply(hash);
            // PlayerData.Apply does not read progress, so this field is filled only from extended
            // responses.
            progress = hash.ToStr("progress");
            pq = hash.ToStr("pq");
        }
    }

    [Serializable]
    public class TournamentWinner : UserData
    {
        public string ava_head;
        public string ava_tors;
        public int ava_sex;

        public override void Apply(Hashtable hash)
        {
            base.Apply(hash);
            ava_head = hash.ToStr("ava_head", "head_01");
            ava_tors = hash.ToStr("ava_tors", "body_01");
            ava_sex = hash.ToInt("ava_sex");
        }
    }

    [Serializable]
    public class TournamentInfo : ServerResponce
    {
        public int tid;
        public int league;
        public int game;
        public TournamentWinner winner;
        public UserData[] top_tournament;
        public int score;
        public int total_users;
        public int user_place;
        public int attempts;

        public override void Apply(Hashtable hash)
        {
            base.Apply(hash);
            tid = hash.ToInt("tid");
            league = hash.ToInt("league");
            game = hash.ToInt("game");
            if (hash.ContainsKey("winner"))
            {
                winner = new TournamentWinner();
                winner.Apply(hash["winner"] as Hashtable);
            }
            top_tournament = UserData.GetUsers("top_tournament", hash);
            total_users = hash.ToInt("total_users");
            user_place = hash.ToInt("user_place");
            attempts = hash.ToInt("attempts");
            score = hash.ToInt("score");
        }
    }

    [Serializable]
    public class NewsList: ServerResponce
    {
        public int lng;
        public News[] News;

        public override void Apply(Hashtable hash)
        {
            base.Apply(hash);
            if (hash.ContainsKey("news"))
            {
                Hashtable[] hashtable = hash["news"].ToArrayAs<Hashtable>();
                News = new News[hashtable.Length];
                for (int i = 0; i < News.Length; i++)
                {
                    News[i] = new News();
                    News[i].Apply(hashtable[i]);
                }
            }
            else
            {
                News = new News[] {};
            }
        }
    }

    [Serializable]
    public class News
    {
        public int id;
        public string caption;
        public string text;
        public NewsEvent @event;
        public string param;

        public bool IsComplete;

        public void Apply(Hashtable hash)
        {
            id = hash.ToInt("id");
            caption = hash.ToStr("caption");
            text = hash.ToStr("text");
            @event = (NewsEvent)hash.ToInt("event");
            param = hash.ToStr("param");

            // Completion is remembered per news id in PlayerPrefs under "news_" plus the id, so it
            // survives restarts independently of the server.
            IsComplete = PlayerPrefs.HasKey("news_" + id);
        }

        public void Complete()
        {
            PlayerPrefs.SetInt("news_" + id, 1);
            IsComplete = true;
            // Saves immediately, so the completed state is not lost if the app quits before
            // PlayerPrefs would otherwise be written.
            PlayerPrefs.Save();
        }
    }
}
