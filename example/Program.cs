/*
 * Reads commands from standard input and drives the built scene with them. Main picks the
 * leaderboard address from the first argument or LEADERBOARD_URL, and starts a local
 * LeaderboardServer only when both are empty. It then builds the scene and plays it in real time.
 * After each command it runs half a second of frames, so the game reacts before the next line is
 * read. Execute turns one line into a call on the scene and returns nothing, show's text or an
 * error line.
 */
using System;
using System.Globalization;
using StubServer;
using UnityEngine;

/// <summary>
/// Starts the game: the leaderboard stand-in (unless an address is given), the scene, then one typed
/// command a line, each followed by half a second of frames.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var url = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("LEADERBOARD_URL");
        LeaderboardServer server = null;
        if (string.IsNullOrEmpty(url))
        {
            server = LeaderboardServer.Start();
            url = server.Url;
        }
        Debug.Log("Leaderboard: " + url + ", data: " + Application.persistentDataPath);

        SceneBuilder.RealTime = true;
        SceneBuilder.Build(url);
        // One second is 30 frames of 1/30 s, run before the first command is read.
        SceneBuilder.Run(1);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Execute(line));
            SceneBuilder.Run(0.5f);
        }

        // The server is stopped only if Main started it, once input ends.
        if (server != null)
            server.Stop();
    }

    /// <summary>
    /// Runs one command and returns what it prints: show's text or an error line.
    /// </summary>
    public static string Execute(string line)
    {
        // With a limit of four, the last word keeps the rest of the line, so in "send Path Method
        // a b" the argument is "a b".
        var words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        var command = words[0];
        var count = words.Length - 1;
        GameObject go = null;
        // These three commands need an existing object, so its path is resolved before the switch.
        if (command == "click" || command == "send" || command == "type")
        {
            if (count < 1)
                return "error: " + command + " needs a path\n";
            go = SceneBuilder.Find(words[1]);
            if (go == null)
                return "error: no object " + words[1] + "\n";
        }
        try
        {
            switch (command)
            {
                case "screen":
                    // Exactly one name is needed, and it must be a BaseScreen under UI; "screen A
                    // B" gives "error: no screen A".
                    go = count == 1 ? SceneBuilder.Find("UI/" + words[1]) : null;
                    if (go == null || go.GetComponent<BaseScreen>() == null)
                        return "error: no screen " + (count > 0 ? words[1] : "") + "\n";
                    UI.ShowScreen(words[1]);
                    return "";

                case "click":
                    if (!go.activeInHierarchy)
                        return "error: " + words[1] + " is not on screen\n";
                    go.SendMessage("OnClick");
                    return "";

                case "send":
                    if (count < 2 || !SceneBuilder.HasMethod(go, words[2]))
                        return "error: no method " + (count > 1 ? words[2] : "") + " on " + words[1] + "\n";
                    // A fourth word is typed by ParseArg, so "3" arrives as an int and "1,2" as a
                    // Vector2.
                    if (count == 3)
                        go.SendMessage(words[2], SceneBuilder.ParseArg(words[3].Trim()));
                    else
                        go.SendMessage(words[2]);
                    return "";

                case "tap":
                    int x, y;
                    if (count != 2 || !int.TryParse(words[1], out x) || !int.TryParse(words[2], out y))
                        return "error: tap X Y\n";
                    return SceneBuilder.Tap(x, y) ? "" : "nothing to tap at " + x + " " + y + "\n";

                case "type":
                    // The object's own label comes first.
                    var label = go.GetComponentInChildren<UILabel>(true);
                    if (label == null)
                        return "error: no label at " + words[1] + "\n";
                    // Drops "type" and the path from the trimmed line and keeps inner spaces, so
                    // "type P  hello  world" sets "hello  world".
                    label.text = line.Trim().Substring(4).Trim().Substring(words[1].Length).Trim();
                    return "";

                case "wait":
                    float seconds;
                    // The invariant culture makes "0.5" half a second whatever the machine's
                    // locale.
                    if (count != 1 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        return "error: wait SECONDS\n";
                    SceneBuilder.Run(seconds);
                    return "";

                case "show":
                    return SceneBuilder.Show();
            }
        }
        catch (Exception e)
        {
            // As Unity does, an exception in the game's code is logged and the game goes on.
            Debug.LogError(e.ToString());
            return "";
        }
        // Reached only by a command with no case, since every case returns.
        return "error: unknown command " + command + "\n";
    }
}
