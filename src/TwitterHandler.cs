/*
 * Shares a screenshot with the score on Twitter through Soomla Profile. Start subscribes to the
 * profile events and initializes the plugin. UploadScreenshotAfterLogin starts a login, and a
 * finished login runs the UploadScreenshot coroutine. Social-action events switch between the
 * sending panel and a success or failure popup, and onTwitterPopupOk hides all three panels.
 * OnDestroy removes every handler that Start added.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using Soomla;
using Soomla.Profile;

public class TwitterHandler : MonoBehaviour
{
    public static TwitterHandler Instance;

    public GameObject twitterBg;
    public GameObject twitterSending;
    public GameObject twitterPopup;

    public AudioClip captureFx;

    // The handlers given to the static events, removed again when this object is destroyed.
    private System.Action<UserProfile, string> _onLoginFinished;
    private System.Action<Provider, string, string> _onLoginFailed;
    private System.Action<Provider, string> _onAddAppRequestFailed;

    public void onTwitterPopupOk()
    {
        twitterSending.SetActive(false);
        twitterPopup.SetActive(false);
        twitterBg.SetActive(false);
    }

    /// <summary>
    /// Shows localized text from the "fail" or "succes" key and hides the sending panel.
    /// </summary>
    public void showTwitterPopup(bool isfailed)
    {
        twitterSending.SetActive(false);
        twitterPopup.SetActive(true);
        twitterPopup.transform.FindChild("Description").GetComponent<Text>().text = (isfailed ? LanguageDictionary.Instance.GetInterfaceDesc("fail") : LanguageDictionary.Instance.GetInterfaceDesc("succes"));
    }

    void OnEnable()
    {
        Instance = this;
    }

    public void onSocialActionFinished(Provider provider, SocialActionType action, string debug)
    {
        showTwitterPopup(isfailed: false);
    }

    public void onSocialActionFailed(Provider provider, SocialActionType action, string debug, string debug2)
    {
        showTwitterPopup(isfailed: true);
    }

    public void onSocialActionStarted(Provider provider, SocialActionType action, string debug)
    {
        twitterSending.SetActive(true);
        twitterPopup.SetActive(false);
    }

    public void onSocialActionCancelled(Provider provider, SocialActionType action, string debug)
    {
        showTwitterPopup(isfailed: true);
    }

    void Start()
    {
        // Each lambda is kept in a field, so OnDestroy removes the same delegate. A new lambda
        // there would not unsubscribe.
        ProfileEvents.OnLoginFinished += _onLoginFinished = (UserProfile UserProfile, string payload) =>
        {
            base.StartCoroutine(UploadScreenshot());
        };
        ProfileEvents.OnLoginFailed += _onLoginFailed = (Provider provider, string message, string payload) =>
        {
            // A failed login goes through the cancelled handler with a null action and ends in the
            // failure popup.
            onSocialActionCancelled(provider, null, message);
        };
        ProfileEvents.OnAddAppRequestFailed += _onAddAppRequestFailed = (Provider provider, string message) =>
        {
            onSocialActionCancelled(provider, null, message);
        };
        ProfileEvents.OnSocialActionStarted += onSocialActionStarted;
        ProfileEvents.OnSocialActionFinished += onSocialActionFinished;
        ProfileEvents.OnSocialActionCancelled += onSocialActionCancelled;
        ProfileEvents.OnSocialActionFailed += onSocialActionFailed;
        // Initialize runs after all handlers are attached.
        SoomlaProfile.Initialize();
    }

    void OnDestroy()
    {
        ProfileEvents.OnLoginFinished -= _onLoginFinished;
        ProfileEvents.OnLoginFailed -= _onLoginFailed;
        ProfileEvents.OnAddAppRequestFailed -= _onAddAppRequestFailed;
        ProfileEvents.OnSocialActionStarted -= onSocialActionStarted;
        ProfileEvents.OnSocialActionFinished -= onSocialActionFinished;
        ProfileEvents.OnSocialActionCancelled -= onSocialActionCancelled;
        ProfileEvents.OnSocialActionFailed -= onSocialActionFailed;
    }

    public void UploadScreenshotAfterLogin()
    {
        SoomlaProfile.Login(Provider.TWITTER);
    }

    public IEnumerator UploadScreenshot()
    {
        // Waiting for the end of the frame lets ReadPixels capture the finished rendered screen.
        yield return new WaitForEndOfFrame();

        Texture2D tex2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        // Plays the capture sound, which needs an AudioSource on this same object.
        AudioSource audiosrc = transform.GetComponent<AudioSource>();
        audiosrc.clip = captureFx;
        audiosrc.Play();
        // Copies the whole screen, recalculates mipmaps and then uploads the pixels with Apply.
        tex2D.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
        tex2D.Apply();

        twitterBg.SetActive(true);
        twitterSending.SetActive(true);

        // Reads the score saved under "CurrentScore", or 0 when none is stored, for the message
        // text.
        int score = PlayerPrefs.GetInt("CurrentScore", 0);
        SoomlaProfile.UploadImage(Provider.TWITTER, string.Format("I just scored {0} in Out There: Ω Edition by @ExampleStudio. And this is my ship! http://www.game.example", score), "OutThereScore.png", tex2D);
        // The image is handed on by then; the texture is not kept.
        Destroy(tex2D);

        Debug.Log("SocialAction : UploadScreenshot done ?");
    }
}
