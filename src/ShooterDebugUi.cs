using UnityEngine;
using UnityEngine.UI;

public class ShooterDebugUi : MonoBehaviour {
    public Text SpeedText;

    void Start() {
        // Do not draw this debug UI unless debug mode is enabled
        if (PlayerPrefs.GetInt("DebugMode") == 0) {
            // A missing DebugMode key reads as 0, so the UI is removed by default.
            Destroy(this.gameObject);
        }
    }

    void Update() {
        SpeedText.text = "Speed = " + ShooterGameHandler.Instance.CurrentSpeed;
    }
}
