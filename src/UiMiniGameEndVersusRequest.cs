/*
 * Holds inspector references for a versus result panel: nickname, avatar, pet, background and face
 * for the left and right sides, plus a coins text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMiniGameEndVersusRequest : MonoBehaviour {
    public Text LeftNickName;
    public Image LeftAvatar;
    public Image LeftPet;
    public Image LeftBackground;
    public Image LeftFace;
    public Text RightNickName;
    public Image RightAvatar;
    public Image RightPet;
    public Image RightBackground;
    public Image RightFace;
    public Text Coins;
}
