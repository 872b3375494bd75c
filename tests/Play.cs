// Runs a scene through the host's own scene code and commands, with its own PlayerPrefs file, and
// gives back what the game printed.
using System;
using System.IO;
using UnityEngine;

public sealed class Play : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    public readonly string prefs;

    /// <summary>Starts the scene; saved (a JSON object's members, e.g. "\"IsNeedTutorial\": \"False\"")
    /// is written to the fresh PlayerPrefs file first.</summary>
    public Play(string scene = "Main", string saved = null, string prefsFile = null)
    {
        prefs = prefsFile ?? Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N") + ".json");
        if (saved != null) File.WriteAllText(prefs, "{" + saved + "}");
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        EngineLoop.exceptionCount = 0;
        EngineLoop.quitRequested = false;
        // The game's static flags outlive a scene, as in Unity; each test starts from a new process's.
        InGameController.isPause = InGameController.isFreeze = InGameController.isFever = InGameController.canMixColor = false;
        Console.SetOut(output);
        Host.Start(scene);
    }

    /// <summary>Runs host commands, one a line; returns what was printed while they ran.</summary>
    public string Do(string commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string line in commands.Split('\n')) Host.Execute(line);
        return output.ToString().Substring(start);
    }

    public string All { get { return output.ToString(); } }

    public void Dispose()
    {
        Host.Quit();
        Console.SetOut(console);
    }
}
