/*
 * Pairs a button and its selection button with an index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmileyButton : MonoBehaviour
{
    public Button Button;
    public SelectionButton SelectionButton;
    public int Index;
}
