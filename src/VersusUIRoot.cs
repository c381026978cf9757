/*
 * Holds inspector references to the versus UI root and timer label.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersusUIRoot : MonoBehaviour
{
	[Header("Versus")]
	public GameObject VersusRoot;
	public Text VersusTimerLabel;
}
