/*
 * Holds inspector references for one tutorial article: its button, quantity object and selection
 * marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutoArticle : MonoBehaviour {
    public Button Btn;
    public GameObject QtyObj;
    public GameObject SelectedObj;
}
