/*
 * Creates one button per mini-game under GameList, showing its logo, translated title and saved
 * level. Clicking a button passes that game's id to the given callback.
 */
using UnityEngine;

public class UiMiniGameSoloHandler : MonoBehaviour
{
    public RectTransform GameList;
    public GameObject ButtonPrefab;

    public void Init (System.Action<int> onGameSelected)
    {
        MiniGameLibrary.Instance.ForEachMiniGame (delegate (MiniGameView view)
        {
            var go = (GameObject)Instantiate (ButtonPrefab, GameList, false);
            go.transform.localScale = Vector3.one;
            var button = go.GetComponent<ButtonMinigame> ();
            var logo = view.LogoTexture;
            var title = TranslationBase.Instance.GetTranslationFor ("mini_game_" + view.Id);
            // Shows the saved level plus one, so a saved level of 0 reads "1".
            var score = (view.Save.Level + 1).ToString ();
            
            // Captures this view, so each button reports its own game id.
            System.Action onClick = delegate
            {
                onGameSelected (view.Id);
            };
            
            button.Init (logo, title, score, onClick);
        });
    }
}
