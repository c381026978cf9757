/*
 * Holds references to a victory panel and a defeat panel, set as public fields in the Unity
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class EndGameRoot : MonoBehaviour
{
    public GameObject VictoryPanel;
    public GameObject DefeatPanel;

    private void Awake()
    {
    }

    public void OnEnd()
    {
    }

    public void SetVictory(bool win)
    {
    }

    private void ActivatePanel(bool win)
    {
    }

}
