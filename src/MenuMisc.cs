/*
 * Wires the misc menu buttons: News spawns the news prefab and Garden loads the Garden scene.
 * Garden and Labo stay locked until tutorial 11 is done.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuMisc : MonoBehaviour
{
    // Top
    public Button BtnNews;

    // Left
    public Button BtnWheel;
    public Button BtnCollection;

    // Right
    public Button BtnCraft;

    // Bottom
    public Button BtnGarden;
    public Button BtnLabo;


    void Awake()
    {
        BtnNews.onClick.AddListener(OpenNews);

        if (!User.Instance.IsTutorialDone(11))
        {
            DisactivateButton(BtnGarden);
            DisactivateButton(BtnLabo);
        }

        BtnGarden.onClick.AddListener(()=> SceneHandler.Load("Scenes/Garden"));
    }

	/// <summary>
	/// Locks a button by turning it off and showing its pnl_locker child if one exists; an off
	/// button ignores the listener added later.
	/// </summary>
	void DisactivateButton (Button btn)
	{
        btn.interactable = false;
        Transform t = btn.transform.Find("pnl_locker");
        if (t)
            t.gameObject.SetActive(true);
    }

    private static void OpenNews()
    {
        Instantiate(GameHandler.Instance.NewsPrefab);
    }
}
