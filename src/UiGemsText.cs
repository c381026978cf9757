/*
 * Keeps a text label equal to the user's gem count.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UiGemsText : MonoBehaviour {

    private Text _gemsText;

    private void Awake()
    {
        _gemsText = GetComponent<Text>();
    }

    private void OnEnable()
    {
        // Refreshes immediately on enable, since updates raised while the label was disabled were
        // missed.
        User.Instance.OnGemsUpdate += GemsUpdate;
        GemsUpdate();
    }

    private void OnDisable()
    {
        User.Instance.OnGemsUpdate -= GemsUpdate;
    }

    private void GemsUpdate()
    {
        _gemsText.text = User.Instance.Gems.ToString();
    }
}
