// Stand-in for the Unity player: the console program (settings from the environment, commands from standard input).
using System;

public static class Program
{
    /// <summary>
    /// The API address: the first argument, else TOYBOX_API_URL, else the game's own default; the PlayerPrefs file:
    /// TOYBOX_PREFS, else playerprefs.json. Reads one command a line until the end of input or quit.
    /// </summary>
    public static void Main(string[] args)
    {
        var apiUrl = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TOYBOX_API_URL");
        var prefs = Environment.GetEnvironmentVariable("TOYBOX_PREFS");
        Player.Start(apiUrl, string.IsNullOrEmpty(prefs) ? "playerprefs.json" : prefs);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (line.Trim() == "quit") break;
            Player.Execute(line);
        }
    }
}
