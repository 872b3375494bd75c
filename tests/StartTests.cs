// The host builds the Main scene and the game reaches its main menu.
using System;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainSceneOpensAtTheMainMenu()
    {
        using (var play = new Play())
        {
            string text = play.Do("wait 6\nscreen");
            Assert.Contains("SESSION_START", play.All);
            Assert.Contains("@MainMenu", play.All);
            string best = LocalizationController.Translate("Main_Best");
            Assert.NotEmpty(best);
            Assert.Contains("Canvas/MainMenu/TopScore: " + best + ": 0" + Environment.NewLine, text);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }
}
