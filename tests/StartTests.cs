// Issue 3: the host builds the Main scene and the game reaches its main menu.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainSceneOpensAtTheMainMenu()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N") + ".json");
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            EngineLoop.exceptionCount = 0;
            Host.Start("Main");
            Host.Execute("wait 6");
            Host.Execute("screen");

            string text = output.ToString();
            Assert.Contains("SESSION_START", text);
            Assert.Contains("@MainMenu", text);
            string best = LocalizationController.Translate("Main_Best");
            Assert.NotEmpty(best);
            Assert.Contains("Canvas/MainMenu/TopScore: " + best + ": 0" + Environment.NewLine, text);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
        finally
        {
            Host.Quit();
            Console.SetOut(console);
            File.Delete(prefs);
        }
    }
}
