/*
 * Holds the icon and name references that VersusCreateGamePanel fills in for each mini-game
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButton))]
public class VersusCreateGameButton : MonoBehaviour
{
	public Image Icon;
	public Text  Name;
}
