/*
 * Plays background music and sound effects through two AudioSources, reached from static methods
 * through the instance set in Awake, so no static call may come before that Awake. Start picks the
 * menu track and turns the saved music and sound settings into mute flags. Switching tracks runs a
 * coroutine that fades out the current track, swaps the clip and fades the new one in, while sound
 * effects are looked up by SFXType and played as one-shots.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class AudioController : MonoBehaviour {

	public enum SFXType
    {
        Tap,
        MenuTransition,
        Action,
        DrawTile,
        ChangeColor,
        Explode,
        Fire,
        Coin,
        GameOver,
        Skill,
        Fever,
        Wrong,
    }

    static AudioController instance;

    public AudioSource backgroundAudio;
    public AudioSource sfxAudio;

    public AudioClip menuBGM;
    public AudioClip ingameBGM;

    public AudioClip sfx_Tap;
    public AudioClip sfx_MenuTranstion;
    public AudioClip sfx_Action;
    public AudioClip sfx_DrawTile;
    public AudioClip sfx_ChangeColor;
    public AudioClip sfx_Explode;
    public AudioClip sfx_Fire;
    public AudioClip sfx_Coin;
    public AudioClip sfx_GameOver;
    public AudioClip sfx_Skill;
    public AudioClip sfx_Fever;
    public AudioClip sfx_Wrong;

    /// <summary>
    /// True while the menu track is the chosen one; it starts false, so a first request for the
    /// in-game track finds nothing to change and returns at once.
    /// </summary>
    bool isPlayingMenu;

	// Use this for initialization
	void Awake ()
    {
        instance = this;
    }
	
	void Start ()
    {
        SetBackgroundAudio(true);
        UpdateSoundLevel();
    }

    public static void UpdateSoundLevel()
    {
        instance.backgroundAudio.mute = !GameData.isMusic;
        instance.sfxAudio.mute = !GameData.isSound;
    }

    public static void SetBackgroundAudio(bool isMenu)
    {
        instance.StartCoroutine("SetBackgroundAudioRoutine", isMenu);
    }

    public static void PlaySFX(SFXType sfxType)
    {
        // Checked here as well as through the mute flag, so effects stay silent even if
        // UpdateSoundLevel has not run since the setting changed.
        if (GameData.isSound == false)
            return;

        AudioClip clip = instance.GetSFXClip(sfxType);
        if(clip != null)
        {
            instance.sfxAudio.PlayOneShot(clip);
        }
    }

    public static void SetBackgroundAudioPitch(float pitch)
    {
        instance.backgroundAudio.pitch = pitch;
    }

    AudioClip GetSFXClip(SFXType sfxType)
    {
        switch(sfxType)
        {
            case SFXType.Tap: return sfx_Tap;
            case SFXType.MenuTransition: return sfx_MenuTranstion;
            case SFXType.Action: return sfx_Action;
            case SFXType.DrawTile: return sfx_DrawTile;
            case SFXType.ChangeColor: return sfx_ChangeColor;
            case SFXType.Explode: return sfx_Explode;
            case SFXType.Fire: return sfx_Fire;
            case SFXType.Coin: return sfx_Coin;
            case SFXType.GameOver: return sfx_GameOver;
            case SFXType.Skill: return sfx_Skill;
            case SFXType.Fever: return sfx_Fever;
            case SFXType.Wrong: return sfx_Wrong;
        }
        return null;
    }

    IEnumerator SetBackgroundAudioRoutine(bool isMenu)
    {
        // The flag is set before any waiting, so a repeat request for the same track during the
        // fades returns at once.
        if (isPlayingMenu == isMenu)
            yield break;
        
        isPlayingMenu = isMenu;

        // Timeline: a 2 s fade to zero, stop, swap the clip, 0.5 s of silence, then play and fade
        // up to 0.8 over 2 s, about 4.5 s in all.
        if (backgroundAudio.isPlaying)
        {
            backgroundAudio.DOFade(0, 2).SetEase(Ease.Linear);
            yield return new WaitForSeconds(2);
            backgroundAudio.Stop();
        }

        // Pitch is reset so that a change made by SetBackgroundAudioPitch does not carry over to
        // the new track.
        backgroundAudio.pitch = 1.0f;
        backgroundAudio.clip = isMenu ? menuBGM : ingameBGM;
        yield return new WaitForSeconds(0.5f);
        backgroundAudio.Play();
        backgroundAudio.DOFade(0.8f, 2).SetEase(Ease.Linear);
        yield return null;
    }
}
