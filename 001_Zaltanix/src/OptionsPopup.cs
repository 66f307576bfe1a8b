/*
 * Options popup that ties the sound and music toggles to the shared audio controller, links a
 * social account to the current game user, and opens a prefilled support email. Toggle listeners
 * are attached in Initialize and detached in FreeResources. Linking is a chain of callbacks:
 * authentication if needed, then a server check for an existing link, and then an update call and
 * a game restart, but only when the server reports that no link exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.Authentication;
using zaltanix.coreserver.calls.user;
using Prime31;
using Zaltanix.Rings.UI;
using zaltanix.coreserver.calls;
using zaltanix.kernel;
using TMPro;
using zaltanix;
using System;
using zaltanix.corebase.user;
using zaltanix.corebase;
using Zenject;

public class OptionsPopup : BaseMenuUI
{
    [Inject]
    CallFactory _callFactory;

    [Inject]
    IAuthenticationSystem _authenticateSystem;

    [Inject]
    RestartManager _restartManager;

    [Inject]
    UserModel _userModel;

    [Inject]
    GameSettings _gameSettings;

    [SerializeField]
    OptionsButtonController sound, music;

    [SerializeField]
    Toggle soundToggle;

    [SerializeField]
    Toggle musicToggle;

    [SerializeField]
    Button socialButton;

    [SerializeField]
    Image socialButtonImage;

    [SerializeField]
    Sprite socialGplus;

    [SerializeField]
    Sprite socialIos;

    [SerializeField]
    TextMeshProUGUI loginTextLabel;

    [SerializeField]
    TextMeshProUGUI versionLabel;

    /// <summary>
    /// Adds the toggle listeners and fills the login label. Calling it twice without FreeResources
    /// in between would register each listener a second time.
    /// </summary>
    public override void Initialize ()
    {
        base.Initialize ();
        soundToggle.onValueChanged.AddListener (ClickSoundButton);
        musicToggle.onValueChanged.AddListener (ClickMusicButton);

        string loginText = string.Empty;

        socialButtonImage.sprite = socialGplus;
        string socialNetworkName = "Google plus";
        if (Language.CurrentLanguage () == LanguageCode.Japanese) {
            socialNetworkName = "Google アカウント";
        }

        // The localized template gets the network name as its first format argument. Japanese uses
        // its own wording for that name.
        loginText = string.Format (LanguageWrapper.Get ("BU_LOGIN_SOCIAL", LanguageSheetType.BUILDER), socialNetworkName);
        loginTextLabel.text = loginText;

        // A null versionLabel is tolerated. Otherwise the text is "v" followed by the application
        // version, for example "v1.2".
        if (versionLabel != null) {
            versionLabel.text = "v" + Application.version;
        }
    }

    public override void FreeResources ()
    {
        base.FreeResources ();
        soundToggle.onValueChanged.RemoveListener (ClickSoundButton);
        musicToggle.onValueChanged.RemoveListener (ClickMusicButton);
    }

    /// <summary>
    /// The mute state comes from sound.isOn after Switch flips it, not from the toggle argument. If
    /// isOn is true after the switch, sound is unmuted.
    /// </summary>
    public void ClickSoundButton (bool arg)
    {
        bool state = sound.Switch ();
        AudioController._instance.MuteSound (!sound.isOn);
    }

    /// <summary>
    /// Works like ClickSoundButton, but for music: after the switch, music is muted exactly when
    /// music.isOn is false.
    /// </summary>
    public void ClickMusicButton (bool arg)
    {
        bool state = music.Switch ();
        AudioController._instance.MuteMusic (!music.isOn);
    }

    public void ClickSocialButton ()
    {
        if (AudioCollection._instance != null) {
            AudioCollection._instance.Play ("ui_click");
        }
        // the login is in the option menu because the user might already have an account (guest one)
        // if that is the case, we are going to let them know that the account is just going to be linked
        if (_authenticateSystem.GetUserId () != null) {
            CheckLink ();
        } else {
            _authenticateSystem.Authenticate ((string id) => {
                CheckLink ();
            }, (string id) => {
            });
        }
    }

    /// <summary>
    /// Asks the server whether the authenticated social id is already linked. A success reply means
    /// it is, so only an informational popup is shown.
    /// </summary>
    public void CheckLink ()
    {
        AudioCollection._instance.Play ("ui_click");
        
        var checkCall = _callFactory.Create<CallCheckLink> ();
        checkCall.id = _authenticateSystem.GetUserId ();
        checkCall.Call ((CallBase reply) => {
            MenuProvider.EnablePopup (
                LanguageWrapper.Get ("BU_ALREADY_LINKED_TITLE", LanguageSheetType.BUILDER),
                LanguageWrapper.Get ("BU_ALREADY_LINKED_MESSAGE", LanguageSheetType.BUILDER)
            );
            // Account already Link to a guest user. 

        },
                      (CallBase reply) => {
                          // Only this error code starts the linking step. Any other error ends the
                          // chain with no message to the user.
                          if (reply.errorCode == ErrorCodes.SocialNetworkLinkDoesNotExist) {
                              // The user have to be link.
                              var linkCall = _callFactory.Create<CallUpdateLink> ();
                              // The link pairs the current game user id with the social id and
                              // network name from the authentication system.
                              linkCall.idUser = _userModel.id_user;
                              linkCall.id = _authenticateSystem.GetUserId ();
                              linkCall.socialNetwork = _authenticateSystem.SocialNetworkName;
                              linkCall.Call ((CallBase linkReply) => {
                                  MenuProvider.EnablePopup (
                                      LanguageWrapper.Get ("BU_SUCCESS_LINKED_TITLE", LanguageSheetType.BUILDER),
                                      LanguageWrapper.Get ("BU_SUCCESS_LINKED_MESSAGE", LanguageSheetType.BUILDER)
                                  );
                                  // The restart happens only after a successful link. A failed
                                  // link shows an error popup and keeps the session running.
                                  _restartManager.Restart ();
                              },
                                            (CallBase linkReply) => {
                                  MenuProvider.EnablePopup (
                                      LanguageWrapper.Get ("BU_FAIL_LINKED_TITLE", LanguageSheetType.BUILDER),
                                      LanguageWrapper.Get ("BU_FAIL_LINKED_MESSAGE", LanguageSheetType.BUILDER)
                                  );
                              });
                          }
                      }

        );
    }

    public void OpenMail ()
    {
        if (AudioCollection._instance != null) {
            AudioCollection._instance.Play ("ui_click");
        }

        string email = "support@helpdesk.example";
        string subject = EscapeURL ("Heroes of rings, support");

        // The body gives support the user id, nick, platform, device model and version. The whole
        // text is escaped at once, so the newlines are encoded as well.
        string body = 
            EscapeURL ("User id: " + _userModel.Id + "\n Nick: " + 
        _userModel.nick + 
        "\n Platform: " + Application.platform + 
        "\n Device: " + SystemInfo.deviceModel + 
        "\n Version: " + Application.version +
        "\n-----------------------------------------------------");
        Application.OpenURL ("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private string EscapeURL (string url)
    {
        return WWW.EscapeURL (url).Replace ("+", "%20");
    }

    /// <summary>
    /// Both overrides are empty, so this popup does nothing on the base class's blocking and
    /// unblocking hooks.
    /// </summary>
    protected override void BlockingMenu ()
    {
        return;
    }

    protected override void UnBlockingMenu ()
    {
        return;
    }
}
