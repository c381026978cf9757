/*
 * Wires the social menu buttons: Book and Versus spawn prefabs, Visit loads a scene and Camera
 * switches the parent MenuMain to camera mode. Mic first asks for the Android record-audio
 * permission and only then switches to the microphone menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuSocial : MonoBehaviour
{
    public Button BtnBook;

    public Button BtnVisit;
    public Button BtnVersus;

    public Button BtnMic;
    public Button BtnCamera;
    public GameObject CameraOverlayPrefab;

    private MenuMain _main;

    void Awake()
    {
        _main = GetComponentInParent<MenuMain>();
        BtnBook.onClick.AddListener(() => Instantiate(GameHandler.Instance.FriendsPrefab));
        BtnVisit.onClick.AddListener(() => SceneHandler.Load("Scenes/FriendVisit1"));
        BtnVersus.onClick.AddListener(() => Instantiate(GameHandler.Instance.VersusPrefab));
        BtnMic.onClick.AddListener(GrantAudioPermission);
        BtnCamera.onClick.AddListener(()=>_main.SwitchToCamera());
    }

    void GrantAudioPermission()
    {
        PermissionGranter.GrantPermission(gameObject, SwitchToMicro, "android.permission.RECORD_AUDIO");
    }

    /// <summary>
    /// Gets the permission result as text. bool.Parse accepts only "true" or "false" in any letter
    /// case and throws on anything else. A refusal opens a popup with the translated explanation
    /// for that permission.
    /// </summary>
    void SwitchToMicro(string success)
    {
        if (bool.Parse(success))
        {
            _main.SwitchToMicro();
        }
        else
        {
            AudioExplainPopup();
        }
    }


    static void AudioExplainPopup()
    {
        var controller = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        controller.Message.text = PermissionGranter.TranslatedExplain("android.permission.RECORD_AUDIO");
        controller.SetDefaultButton(UiMessageBoxController.Color.Orange, TranslationBase.Instance.GetTranslationFor("OK"));
        controller.ScrollIn();
    }
}
