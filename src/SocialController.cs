/*
 * Handles the share buttons. Facebook shares go through the Facebook SDK and ShareOpenGraphBridge,
 * and Twitter posts go through Soomla Profile after the player edits the text in an animated
 * dialog. Feed logs the player in when needed, and both login callbacks call Feed again so the
 * share goes on after login. The share text is the localized share message with XXX replaced by
 * the last score.
 */
using UnityEngine;
using Soomla.Profile;
using UnityEngine.UI;
using DG.Tweening;

public class SocialController : MonoBehaviour
{
    public RectTransform twitterDialog;
    public InputField twitterInput;
    public GameObject twitterBlocker;

    void Start() {
        // Skipped when the Facebook SDK is already initialized, such as when this scene loads
        // again.
        if (!Facebook.Unity.FB.IsInitialized) {
            Facebook.Unity.FB.Init(null, null, null);
        }
        SoomlaProfile.Initialize();
        AddListener();
    }

    void OnDestroy() {
        RemoveListener();
    }

    void Update() {
    }

    public void OnFacebookButtonPressed() {
        AnalyticController.ReportEvent("SHARE_FACEBOOK");
        Feed(Provider.FACEBOOK);
    }

    public void OnTwitterButtonPressed() {
        AnalyticController.ReportEvent("SHARE_TWITTER");
        twitterInput.text = LocalizationController.Translate("Game_ShareMessage").Replace("XXX", GameData.lastScore.ToString());
        ShowTwitterDialog(true);
    }

    public void OnTweetButtonPressed() {
        Feed(Provider.TWITTER);
    }

    public void OnTwitterCancelButtonPressed() {
        ShowTwitterDialog(false);
    }

    public void Login(Provider provider) {
        Debug.Log(provider);
        if (provider == Provider.FACEBOOK) {
            // OnFBLoginFinished calls Feed again whatever the login result.
            Facebook.Unity.FB.LogInWithPublishPermissions(null, OnFBLoginFinished);
        }
        else if (provider == Provider.TWITTER) {
            SoomlaProfile.Login(provider);
        }
    }

    public void Feed(Provider provider) {
        // Each provider's own login state decides this: the Facebook SDK for Facebook, Soomla for
        // Twitter.
        if ((provider == Provider.FACEBOOK && !Facebook.Unity.FB.IsLoggedIn) || (provider == Provider.TWITTER && !SoomlaProfile.IsLoggedIn(provider))) {
            Login(provider);
        }
        else {
            string textPost = string.Empty;
            if (provider == Provider.FACEBOOK) {
                textPost = LocalizationController.Translate("Game_ShareMessage").Replace("XXX", GameData.lastScore.ToString());
                ShareOpenGraphBridge.Share(textPost, GameConfig.instance.currentBuildInfo.storeURL);
            }
            else if (provider == Provider.TWITTER) {
                // Posts the dialog text as the player left it, not a newly generated message.
                textPost = twitterInput.text;
                SoomlaProfile.UpdateStory(provider, textPost, "ROLOC", "ROLOC", "Description", GameConfig.instance.currentBuildInfo.storeURL);
                ShowTwitterDialog(false);
            }
        }
    }

    void AddListener() {
        ProfileEvents.OnLoginFinished += OnLoginFinished;
    }

    void RemoveListener() {
        ProfileEvents.OnLoginFinished -= OnLoginFinished;
    }

    void OnLoginFinished(UserProfile profile, bool isAutoLogin, string payload) {
        // Any Soomla login, including an auto-login, goes straight on to a post for that provider.
        Feed(profile.Provider);
    }

    void OnFBLoginFinished(Facebook.Unity.ILoginResult result) {
        Feed(Provider.FACEBOOK);
    }

    void ShowTwitterDialog(bool isShow) {
        if (isShow) {
            // The input and the dialog get the same random secondary tile colour each time the
            // dialog opens.
            Color randomTileColor = Helper.GetColorValue(TileInfo.GetRandomSecondaryColor());
            twitterInput.GetComponent<Graphic>().color = randomTileColor;
            twitterDialog.GetComponent<Graphic>().color = randomTileColor;
        }
        // Slides to the centre, or 900 units up when hidden, over one second. The blocker is
        // active only while the dialog is shown.
        twitterDialog.DOAnchorPos(isShow ? new Vector2(0, 0) : new Vector2(0, 900), 1.0f);
        twitterBlocker.SetActive(isShow);
    }
}
