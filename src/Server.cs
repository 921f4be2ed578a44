/*
 * Talks to a remote leaderboard and progress service through HttpRequestMaster and writes the
 * replies into GameData's Tournament, Blitz and level data. Each Submit or Get method builds a
 * parameter dictionary with the method constant under "m" and the user's UID, and names a reply
 * handler. Both tournament calls share UpdateTop and both blitz calls share UpdateBlitzTop; these
 * rebuild the ranking arrays from scratch and end by incrementing Tournament.UpdateTrack. The
 * progress reply instead merges saved level preferences and win/loss counts. Player names travel
 * as Base64 of UTF-8, and the placeholder names "Player", empty and "unknown" are replaced with
 * generated names both when sending and when showing other players.
 */
using UnityEngine;

using System;

using System.Collections;

using System.Collections.Generic;

using System.Text;

public class Server
{
    public const string M_SUBMIT_SCORE = "M_SUBMIT_SCORE";
    public const string M_GET_TOP = "M_GET_TOP";

    public const string M_SUBMIT_BLITZ_SCORE = "M_SUBMIT_BLITZ_SCORE";
    public const string M_GET_BLITZ_TOP = "M_GET_BLITZ_TOP";

    public const string M_SUBMIT_PROGRESS = "M_SUBMIT_PROGRESS";
    public const string M_GET_PROGRESS = "M_GET_PROGRESS";

    public static void SubmitScore(int score)
    {
        // A fresh generator is made per call; it is only used when the user's name is a
        // placeholder, and the stored Engine.User.Name is left unchanged.
        var nameGenerator = GameData.MarkovNameGenerator.CreateDefault();
        var name = Engine.User.Name;
        if (name == "Player" || name == string.Empty || name == "unknown") {
            name = nameGenerator.GetNextName();
        }
        // Truncated to 30 characters and Base64-encoded, so any characters can travel in the form
        // field.
        name = EncodeName(name);
        var serverUrl = "Remove";

        var dict = new Dictionary<string, object>();
        dict.Add("m", M_SUBMIT_SCORE);
        dict.Add("tid", GameData.Tournament.Id);
        dict.Add("uid", Engine.User.UID);
        dict.Add("uname", name);
        dict.Add("uavatar", Engine.User.Avatar.Id);
        dict.Add("uscore", score);
        // The friends list goes as one JSON string inside a single field, not as separate
        // parameters.
        dict.Add("friends", MiniJSON.jsonEncode(Engine.User.Friends));
        HttpRequestMaster.Request(serverUrl, dict, UpdateTop);
    }

    public static void GetTop()
    {
        var serverUrl = "Remove";
        var dict = new Dictionary<string, object>();
        dict.Add("m", M_GET_TOP);
        dict.Add("tid", GameData.Tournament.Id);
        dict.Add("uid", Engine.User.UID);
        dict.Add("friends", MiniJSON.jsonEncode(Engine.User.Friends));
        HttpRequestMaster.Request(serverUrl, dict, UpdateTop);
    }

    /// <summary>
    /// Shared reply handler for SubmitScore and GetTop. "user" and "winner" may be missing and are
    /// handled as null; "friends" is optional and becomes an empty array.
    /// </summary>
    private static void UpdateTop(Hashtable data)
    {
        var user = data["user"] as Hashtable;
        var winner = data["winner"] as Hashtable;
        var world = data["world"].ToArrayAs<Hashtable>();
        Hashtable[] friends = null;
        if (data.ContainsKey("friends"))
        {
            friends = data["friends"].ToArrayAs<Hashtable>();
        }
        else
        {
            friends = new Hashtable[0];
        }

        if (user != null)
        {
            GameData.Tournament.Score = user["uscore"].ToInt(0);
            // The place comes from the top level of the reply, not from the user hash, and falls
            // back to 1000 when the key is absent.
            GameData.Tournament.Place = data.ToInt("uplace", 1000);
            GameData.Tournament.TournamentId = user["tid"].ToInt(0);
        }
        else
        {
            // No user entry means the player is not ranked, so score, place and tournament id all
            // go to 0.
            GameData.Tournament.Score = 0;
            GameData.Tournament.Place = 0;
            GameData.Tournament.TournamentId = 0;
        }

        var nameGenerator = GameData.MarkovNameGenerator.CreateDefault();
        if (winner == null)
        {
            // With no winner yet, a made-up winner is shown: a generated name, a random avatar and
            // an empty WinnerId.
            GameData.Tournament.WinnerName = nameGenerator.GetNextName();
            GameData.Tournament.WinnerAvatar = GameData.Avatars.items.RandomItem();
            GameData.Tournament.WinnerId = string.Empty;
        }
        else
        {
            GameData.Tournament.WinnerId = winner.ToStr("uid");
            if (GameData.Tournament.IsWinner)
            {
                GameData.Tournament.WinnerName = Engine.User.Name;
                GameData.Tournament.WinnerAvatar = Engine.User.Avatar;
                GameData.Achievements.SetProgress(GameData.AchievementType.Tournament, 1);
            }
            else
            {
                GameData.Tournament.WinnerName = DecodeName(winner.ToStr("uname"));
                // The stored avatar id is used directly as an index into Avatars.items; a missing
                // value gives avatar 0.
                GameData.Tournament.WinnerAvatar = GameData.Avatars.items[winner["uavatar"].ToInt(0)];
                if (GameData.Tournament.WinnerName == "Player" || GameData.Tournament.WinnerName == string.Empty || GameData.Tournament.WinnerName == "unknown")
                {
                    GameData.Tournament.WinnerName = nameGenerator.GetNextName();
                }
            }
        }

        // Arrays are replaced whole on each reply, so players absent from this reply drop out of
        // the table.
        GameData.Tournament.World = new GameData.TournamentUser[world.Length];
        for (int i = 0; i < world.Length; i++)
        {
            // A missing uname defaults to the encoded "Player", so DecodeName still receives valid
            // Base64 and the placeholder check below then replaces it.
            GameData.Tournament.World[i] = new GameData.TournamentUser()
            {
                Id = world[i].ToStr("uid"),
                Name = DecodeName(world[i].ToStr("uname", EncodeName("Player"))),
                Score = world[i].ToInt("uscore"),
                Avatar = GameData.Avatars.items[world[i].ToInt("uavatar")],
            };

            // The local user's own row shows local name and avatar, which may be newer than the
            // server copy.
            if (GameData.Tournament.World[i].Id == Engine.User.UID)
            {
                GameData.Tournament.World[i].Name = Engine.User.Name;
                GameData.Tournament.World[i].Avatar = Engine.User.Avatar;
            }

            // Placeholder names are swapped only for other players; the local user keeps their own
            // name even if it is "Player".
            if (GameData.Tournament.World[i].Id != Engine.User.UID)
            {
                if (GameData.Tournament.World[i].Name == "Player" || GameData.Tournament.World[i].Name == string.Empty || GameData.Tournament.World[i].Name == "unknown")
                {
                    GameData.Tournament.World[i].Name = nameGenerator.GetNextName();
                }
            }
        }

        GameData.Tournament.Friends = new GameData.TournamentUser[friends.Length];
        for (int i = 0; i < friends.Length; i++)
        {
            // Same rules as the world table, except that a missing friend name defaults to
            // "unknown", which is also a placeholder and gets replaced.
            GameData.Tournament.Friends[i] = new GameData.TournamentUser()
            {
                Id = friends[i].ToStr("uid"),
                Name = DecodeName(friends[i].ToStr("uname", EncodeName("unknown"))),
                Score = friends[i].ToInt("uscore"),
                Avatar = GameData.Avatars.items[friends[i].ToInt("uavatar")],
            };

            if (GameData.Tournament.Friends[i].Id == Engine.User.UID)
            {
                GameData.Tournament.Friends[i].Name = Engine.User.Name;
                GameData.Tournament.Friends[i].Avatar = Engine.User.Avatar;
            }

            if (GameData.Tournament.Friends[i].Id != Engine.User.UID)
            {
                if (GameData.Tournament.Friends[i].Name == "Player" || GameData.Tournament.Friends[i].Name == string.Empty || GameData.Tournament.Friends[i].Name == "unknown")
                {
                    GameData.Tournament.Friends[i].Name = nameGenerator.GetNextName();
                }
            }
        }

        // Signals a new tournament table by counter change rather than by event.
        GameData.Tournament.UpdateTrack++;
    }

#region Blitz
    /// <summary>
    /// Sends total wins, daily wins and league id under a generated name if needed; the reply is
    /// handled by UpdateBlitzTop like GetBlitzTop's.
    /// </summary>
    public static void SubmitBlitzScore()
    {
        var nameGenerator = GameData.MarkovNameGenerator.CreateDefault();
        var name = Engine.User.Name;
        if (name == "Player" || name == string.Empty || name == "unknown") {
            name = nameGenerator.GetNextName();
        }
        name = EncodeName(name);

        var dict = new Dictionary<string, object>();
        dict.Add("m", M_SUBMIT_BLITZ_SCORE);
        dict.Add("uid", Engine.User.UID);
        dict.Add("uname", name);
        dict.Add("uavatar", Engine.User.Avatar.Id);
        dict.Add("uwins", GameData.Blitz.Wins);
        dict.Add("udailywins", GameData.Blitz.DailyWins);
        dict.Add("uleague", GameData.Blitz.LeagueId);
        HttpRequestMaster.Request(M_SUBMIT_BLITZ_SCORE, dict, UpdateBlitzTop);
    }

    public static void GetBlitzTop()
    {
        var dict = new Dictionary<string, object>();
        dict.Add("m", M_GET_BLITZ_TOP);
        dict.Add("uid", Engine.User.UID);
        dict.Add("uleague", GameData.Blitz.LeagueId);
        HttpRequestMaster.Request(M_GET_BLITZ_TOP, dict, UpdateBlitzTop);
    }

    /// <summary>
    /// Expects "world", "daily" and "league" lists in every reply. Places are read from top-level
    /// keys and only when a user entry exists; otherwise all three are reset to 0.
    /// </summary>
    private static void UpdateBlitzTop(Hashtable data)
    {
        var user = data["user"] as Hashtable;
        var world = data["world"].ToArrayAs<Hashtable>();
        var daily = data["daily"].ToArrayAs<Hashtable>();
        var league = data["league"].ToArrayAs<Hashtable>();

        if (user != null)
        {
            GameData.Blitz.WorldPlace = data.ToInt("world_place");
            GameData.Blitz.DailyPlace = data.ToInt("daily_place");
            GameData.Blitz.LeaguePlace = data.ToInt("league_place");

            // Being first in the daily table counts as progress 1 toward the blitz achievement.
            if (GameData.Blitz.DailyPlace == 1) {
                GameData.Achievements.SetProgress(GameData.AchievementType.Blitz, 1);
            }
        }
        else
        {
            GameData.Blitz.WorldPlace = 0;
            GameData.Blitz.DailyPlace = 0;
            GameData.Blitz.LeaguePlace = 0;
        }

        // Each table is allocated at the exact reply length, which AssignBlitzTop relies on since
        // it writes one slot per hash.
        GameData.Blitz.World = new GameData.BlitzUser[world.Length];
        AssignBlitzTop(GameData.Blitz.World, world);

        GameData.Blitz.Daily = new GameData.BlitzUser[daily.Length];
        AssignBlitzTop(GameData.Blitz.Daily, daily);

        GameData.Blitz.League = new GameData.BlitzUser[league.Length];
        AssignBlitzTop(GameData.Blitz.League, league);

        // The blitz reply bumps the Tournament counter too, so one counter announces both kinds of
        // table.
        GameData.Tournament.UpdateTrack++;
    }

    /// <summary>
    /// Fills a pre-sized array in place, one BlitzUser per hash, using the same defaulting and
    /// placeholder-name rules as the tournament tables.
    /// </summary>
    private static void AssignBlitzTop(GameData.BlitzUser[] top, Hashtable[] hash) 
    {
        var nameGenerator = GameData.MarkovNameGenerator.CreateDefault();
        for (int i = 0; i < hash.Length; i++)
        {
            top[i] = new GameData.BlitzUser()
            {
                Id = hash[i].ToStr("uid"),
                Name = DecodeName(hash[i].ToStr("uname", EncodeName("Player"))),
                Wins = hash[i].ToInt("uwins"),
                DailyWins = hash[i].ToInt("udailywins"),
                League = hash[i].ToInt("uleague"),
                Avatar = GameData.Avatars.items[hash[i].ToInt("uavatar")],
            };

            if (top[i].Id == Engine.User.UID)
            {
                top[i].Name = Engine.User.Name;
                top[i].Avatar = Engine.User.Avatar;
            }

            if (top[i].Id != Engine.User.UID)
            {
                if (top[i].Name == "Player" || top[i].Name == string.Empty || top[i].Name == "unknown")
                {
                    top[i].Name = nameGenerator.GetNextName();
                }
            }
        }
    }
#endregion

#region Progress
    public static void SubmitProgress()
    {
        var nameGenerator = GameData.MarkovNameGenerator.CreateDefault();
        var name = Engine.User.Name;
        if (name == "Player" || name == string.Empty || name == "unknown") {
            name = nameGenerator.GetNextName();
        }
    
        name = EncodeName(name);

        // The level preferences hash is extended with win and loss counts and sent as one JSON
        // string; a null callback means the reply is not processed.
        var progressHash = GameData.Game.GetPrefs();
        progressHash.Add("wins", Engine.User.Wins);
        progressHash.Add("lose", Engine.User.Lose);

        var dict = new Dictionary<string, object>();
        dict.Add("m", M_SUBMIT_PROGRESS);
        dict.Add("uid", Engine.User.UID);
        dict.Add("uprogress", progressHash.toJson());
        HttpRequestMaster.Request("Remove", dict, null);
    }

    public static void GetProgress()
    {
        var dict = new Dictionary<string, object>();
        dict.Add("m", M_GET_PROGRESS);
        dict.Add("uid", Engine.User.UID);
        HttpRequestMaster.Request("Remove", dict, UpdateProgress);
    }

    /// <summary>
    /// Merges a saved progress hash into the local game; a null reply changes nothing.
    /// </summary>
    private static void UpdateProgress(Hashtable data)
    {
        if (data == null) {
            return;
        }
        for (int j = 0; j < GameData.Game.Stages.Length; j++)
        {
            for (int k = 0; k < GameData.Game.Stages[j].Levels.Length; k++)
            {
                var level = GameData.Game.Stages[j].Levels[k];
                // Keys are level GlobalId values as strings, and levels with no key keep their
                // local state.
                if (data.ContainsKey(level.GlobalId.ToString()))
                {
                    // A value that is not a Hashtable reaches SetPrefs as null because of the
                    // as-cast.
                    level.SetPrefs(data[level.GlobalId.ToString()] as Hashtable);
                }
            }
        }
        if (data.ContainsKey("wins")) {
            // Max keeps the larger count, so a server copy can raise local totals but never lower
            // them: local 5 wins and server 3 stays at 5.
            Engine.User.Wins = Mathf.Max(Engine.User.Wins, data.ToInt("wins"));
        }
        if (data.ContainsKey("lose")) {
            Engine.User.Lose = Mathf.Max(Engine.User.Lose, data.ToInt("lose"));
        }
    }
#endregion

    /// <summary>
    /// Cuts the name to 30 UTF-16 characters before encoding, so the payload length is bounded; for
    /// example "Ann" becomes the UTF-8 bytes 41 6E 6E and then the Base64 text "QW5u".
    /// </summary>
    private static string EncodeName(string name) {
        if (name.Length > 30) {
            name = name.Substring(0, 30);
        }
        byte[] bytes = Encoding.UTF8.GetBytes(name);
        return Convert.ToBase64String(bytes);
    }

    /// <summary>
    /// Inverse of EncodeName; Convert.FromBase64String throws FormatException on text that is not
    /// valid Base64.
    /// </summary>
    private static string DecodeName(string name) { 
        var bytes = Convert.FromBase64String(name);
        return System.Text.Encoding.UTF8.GetString(bytes);
    }
}
