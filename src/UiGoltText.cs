/*
 * Keeps a text label equal to the user's gold count.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UiGoltText : MonoBehaviour 
{
    private Text _kamaText;

    private void Awake()
    {
        _kamaText = GetComponent<Text>();
    }

    private void OnEnable()
    {
        // Refreshes immediately on enable, since updates raised while the label was disabled were
        // missed.
        User.Instance.OnGoldUpdate += GoldUpdate;
        GoldUpdate();
    }

    private void OnDisable()
    {
        User.Instance.OnGoldUpdate -= GoldUpdate;
    }

    private void GoldUpdate()
    {
        _kamaText.text = User.Instance.Gold.ToString();
    }
}
