// The rules these members of the game rest on (UICanvasGroup.SetActive,
// UGUIMenuButton's press and reverse press, SkillMenuPreview.SetPreview,
// SkillRingSegmentObj.ConsumeDestroy, EffectObj_Tap.Play), played through the Main scene.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays the Main scene through a Play host and checks the timing rules of single UI and effect
/// members by sampling state at chosen moments. Each test starts from saved data that skips the
/// tutorial and sends a script of click, touch and wait commands. It then reads scene objects found
/// by type, or the text the commands returned. The waits are chosen to land inside a tween or just
/// after it, so each assertion shows whether a step has not started, is part-way through, or has
/// finished.
/// </summary>
public class MemberTests
{
    /// <summary>
    /// Saved-data member, written as a quoted key and value, that every test passes so the scene
    /// starts without the tutorial.
    /// </summary>
    const string NoTutorial = "\"IsNeedTutorial\": \"False\"";

    static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    [Fact]
    public void MenuButtonRunsItsCallbackAfterItsTweensAndTheMenusFadeOverFrames()
    {
        using (var play = new Play("Main", NoTutorial))
        {
            // Six seconds lets the intro finish, so the main menu shows at full alpha and the
            // settings group is hidden.
            play.Do("wait 6");
            MainMenuController main = Find<MainMenuController>();
            CanvasGroup menu = main.mainmenuGroup.canvasGroup;
            CanvasGroup settings = Find<SettingMenuController>().settingMenuGroup.canvasGroup;
            Assert.Equal(1f, menu.alpha);
            Assert.Equal(0f, settings.alpha);

            // The press tweens for 0.1 s + 1.5 s before OnSetting runs; meanwhile it takes no input.
            string pressed = play.Do("click Canvas/MainMenu/SettingButtons/SettingButton\nwait 1.4\nclick Canvas/MainMenu/SettingButtons/SettingButton");
            // The second click comes 1.4 s after the first, inside the 1.6 s of tweens, so the
            // host reports the button as not clickable and the state is still MainMenu.
            Assert.Contains("not clickable: Canvas/MainMenu/SettingButtons/SettingButton", pressed);
            Assert.Equal(GameState.MainMenu, GameController.currentState);
            // Part-way through the press, the button's background has spread to more than five
            // times its size.
            Assert.True(main.settingButton.background.transform.localScale.x > 5);

            // Half-way through the 0.5 s fades: the hidden group lost its input at once, the shown
            // one gets it only when its fade ends.
            play.Do("wait 0.4");
            // At 1.8 s the callback, which ran at 1.6 s, has switched the state to Setting, and
            // both fades are 0.2 s into their 0.5 s.
            Assert.Equal(GameState.Setting, GameController.currentState);
            Assert.InRange(menu.alpha, 0.05f, 0.95f);
            Assert.False(menu.interactable);
            Assert.InRange(settings.alpha, 0.05f, 0.95f);
            Assert.False(settings.interactable);

            // Another 0.5 s puts both fades 0.7 s in, past their end, so the alphas are exact and
            // the background is back to scale one.
            play.Do("wait 0.5");
            Assert.Equal(0f, menu.alpha);
            Assert.Equal(1f, settings.alpha);
            Assert.True(settings.interactable);
            Assert.Equal(Vector3.one, main.settingButton.background.transform.localScale);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void CastSkillSegmentShrinksAwayAndPauseReversesTheResumeButtonBeforeItsCallback()
    {
        using (var play = new Play("Main", NoTutorial + ", \"SelectedSkills\": \"Cancel,Freeze,None\""))
        {
            play.Do("wait 6\nclick Canvas/MainMenu/PlayButtons/PlayButton\nwait 2");
            Assert.Equal(GameState.Playing, GameController.currentState);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<SkillRingSegmentObj>().Length);

            // Casting Freeze starts its segment's shrink, so at 0.15 s one segment has a scale
            // between 0 and 1.
            play.Do("click Canvas/InGame/SkillButton1\nwait 0.15");
            Assert.True(InGameController.isFreeze, "freeze");
            SkillRingSegmentObj[] segments = UnityEngine.Object.FindObjectsOfType<SkillRingSegmentObj>();
            Assert.Equal(2, segments.Length);
            Assert.Contains(segments, s => s.transform.localScale.x > 0 && s.transform.localScale.x < 1);
            play.Do("wait 0.3");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<SkillRingSegmentObj>());

            // Pause waits for the level banner; then the wipe shrinks back (1.5 s), the icon fades in
            // (0.75 s), and only then OnPaused runs.
            InGameController game = InGameController.instance;
            string reversing = play.Do("wait 5\nclick Canvas/InGame/PauseButton\nwait 1");
            Assert.True(InGameController.isPause, "pause");
            // One second into the 1.5 s wipe, the background scale lies strictly between 1 and 20.
            float scale = game.resumeButton.background.transform.localScale.x;
            Assert.InRange(scale, 1.01f, 19.9f);
            Assert.False(game.resumeButton.canvasGroup.interactable);
            // Neither the reverse-finished callback nor the banner it leads to may appear before
            // the wipe and the icon fade have ended.
            Assert.DoesNotContain("OnReverseBGFinished", reversing);
            Assert.DoesNotContain("Heyzap: showing a banner", reversing);
            // 1 + 1.4 = 2.4 s covers the 1.5 s wipe and the 0.75 s icon fade, so both log lines
            // appear and the button takes input with its icon at full alpha.
            string reversed = play.Do("wait 1.4");
            Assert.Contains("OnReverseBGFinished", reversed);
            Assert.Contains("Heyzap: showing a banner", reversed);
            Assert.True(game.resumeButton.canvasGroup.interactable, "resume input");
            Assert.Equal(1f, game.resumeButton.icon.color.a);

            string resumed = play.Do("wait 1\nclick Canvas/Pause/ResumeButton\nwait 1.8");
            Assert.DoesNotContain("not clickable", resumed);
            Assert.False(InGameController.isPause);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void SkillPreviewSlicesMoveToTheirTargetsAndAnEmptiedSlotGivesItsIconBack()
    {
        // Owning Freeze and Fever lets both be equipped next to Cancel, which already holds the
        // first slot.
        string owned = ", \"OwnesSkill_Freeze\": \"true\", \"OwnesSkill_Fever\": \"true\"";
        using (var play = new Play("Main", NoTutorial + owned))
        {
            play.Do("wait 6\nclick Canvas/MainMenu/Buttons/SkillButton\nwait 2.2");
            Assert.Equal(GameState.Skill, GameController.currentState);
            SkillMenuController skills = Find<SkillMenuController>();
            SkillMenuPreview[] slots = skills.skillPreviews.ToArray();
            Assert.Equal(1f, slots[0].previewImage.fillAmount);

            // Freeze takes the first free slot at once, so Fever, equipped in the same frame, takes
            // the next one.
            play.Do("click Canvas/SkillMenu/EquipButton\nwait 0.2");
            // 0.2 s after Freeze is equipped, the second slice is still growing toward its share
            // of 0.5.
            Assert.InRange(slots[1].previewImage.fillAmount, 0.01f, 0.49f);
            play.Do("click Canvas/SkillMenu/Select1\nclick Canvas/SkillMenu/EquipButton\nwait 0.7");
            Assert.Equal(new[] { Skill.Type.Cancel, Skill.Type.Freeze, Skill.Type.Fever }, GameData.GetSelectedSkills().ToArray());
            // With three skills equipped, each slice settles at one third, checked to three
            // decimal places.
            Assert.All(slots, slot => Assert.Equal(1f / 3, slot.previewImage.fillAmount, 3));
            float[] angles = { 0, -120, -240 };
            for (int i = 0; i < 3; i++)
            {
                // Folds the angle difference into [-180, 180). For example, slot 2 aims at -240
                // and reads 120 in local Euler angles: (360 % 360 + 540) % 360 - 180 = 0.
                Assert.Equal(0f, ((slots[i].transform.localEulerAngles.z - angles[i]) % 360 + 540) % 360 - 180, 2);
            }
            // Each equipped icon is parented to the anchor of its own slice.
            Assert.Equal(slots[1].anchor, skills.GetSkillIcon(Skill.Type.Freeze).parent);
            Assert.Equal(slots[2].anchor, skills.GetSkillIcon(Skill.Type.Fever).parent);
            // Although its slice is turned by -240, Fever's icon stays upright in world space.
            Assert.Equal(0f, skills.GetSkillIcon(Skill.Type.Fever).eulerAngles.z, 2);

            play.Do("click Canvas/SkillMenu/UnequipButton\nwait 0.2");
            // 0.2 s into the close, the Fever icon still rides its slice's anchor.
            Assert.Equal(slots[2].anchor, skills.GetSkillIcon(Skill.Type.Fever).parent);
            play.Do("wait 0.5");
            // Once the close ends, the emptied slice is at zero, the remaining slices are at half
            // each, and the icon is back under the disabled parent.
            Assert.Equal(0f, slots[2].previewImage.fillAmount);
            Assert.Equal(0.5f, slots[1].previewImage.fillAmount, 3);
            Assert.Equal(skills.disabledIconParent, skills.GetSkillIcon(Skill.Type.Fever).parent);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void TapEffectGrowsAndFadesAtEachTappedPoint()
    {
        using (var play = new Play("Main", NoTutorial))
        {
            play.Do("wait 0.5\ntouch 100 700\nrelease\nwait 0.1");
            EffectObj_Tap tap = Find<EffectController>().tapEffect;
            SpriteRenderer sprite = tap.GetComponent<SpriteRenderer>();
            // Both expected points equal the touch point minus (320, 568) on x and y, at depth -2.
            Assert.Equal(new Vector3(-220, 132, -2), tap.transform.position);
            Assert.InRange(tap.transform.localScale.x, 0.05f, 0.95f);
            Assert.InRange(sprite.color.a, 0.01f, 0.49f);

            play.Do("wait 0.3");
            // 0.4 s after the tap, the effect has reached full scale and alpha zero.
            Assert.Equal(Vector3.one, tap.transform.localScale);
            Assert.Equal(0f, sprite.color.a);

            // A new tap restarts it from nothing at the new point.
            play.Do("touch 400 300\nrelease\nwait 0.05");
            Assert.Equal(new Vector3(80, -268, -2), tap.transform.position);
            // 0.05 s after the second tap the scale and alpha are small again, so the effect
            // restarted instead of going on with its finished fade.
            Assert.InRange(tap.transform.localScale.x, 0.01f, 0.5f);
            Assert.InRange(sprite.color.a, 0.1f, 0.5f);
        }
    }
}
