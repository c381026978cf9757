/*
 * Runs the mini-game menu dialog, which switches between a solo game list with its footer and a
 * per-game map. Awake fades the dialog in, shows the list and starts a delayed chain of menu
 * tutorial steps. Choosing a game initialises the map, swaps the panels with fades and rebinds
 * back to swap them again; the map is instantiated once on first use and destroyed with the
 * dialog.
 */
using Pelnerix.OMG.Audio;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using Tutorial = Tutos.Tutorial;

public class MiniGameMenuDialogController : MonoBehaviour
{
    private const float FadeDuration = 0.2f;

    public UiMiniGameSoloHandler SoloPanel;
    public GameObject MapCanvasRoot;//For Resizing Map
    public UiMiniGameFooterHandler FooterPanel;

    private GameObject _mapPanelRoot;
    private UiMiniGameMapHandler _gameMapHandler;
    private CanvasGroup[] _cgs;


    private void Awake()
    {
        // Back first leaves for the main scene; SelectGame registers a different back action while
        // the map is shown.
        GlobalInputManager.Instance.OnBack(() => SceneHandler.Load("Scenes/main"));

        // re-init de MiniGameVersusInfo comme on est pas en versus, pour vider les infos d'un eventuel combat versus passé. Rien d'utile n'est deserialisé depuis save comme MiniGameVersusInfo est utilisé pour les combats Contre, MultiCombat, ProPlayerFight.
        GameHandler.Instance.MiniGameVersusInfo = null;
        GameHandler.Instance.OnMiniGameContext(true);

        // The solo panel reports the chosen game id through SelectGame.
        SoloPanel.Init(SelectGame);

        var cg = GetComponent<CanvasGroup>();
		cg.alpha = 0f;
		cg.DOFade(1f, FadeDuration);

        // Only the list and footer start visible; ActivateMapPanel(false) still creates the map so
        // it is ready, then fades its groups out.
        ActivateSoloPanel(true);
        ActivateMapPanel(false);
        ActivateFooterPanel(true);

        // lock des tutos pour garder l'espace de tuto pour le tuto du panel minigame
        Tutos.DisplayTutoLocks++;
        Tutos.Instance.AllowTuto(1.5f);

        StartCoroutine(AllowTuto());
    }

    /// <summary>
    /// Waits 1.5 seconds, then shows the first menu tutorial step if it is not done; each step's
    /// callback shows the next, and the last unlocks a later tutorial.
    /// </summary>
    IEnumerator AllowTuto()
    {
        yield return new WaitForSeconds(1.5f);
        if (!User.Instance.IsTutorialDone(Tutorial.MinigameMenuT1))
        {
            User.Instance.ShowTutorial(Tutorial.MinigameMenuT1, 52, MinigameTuto2, GameHandler.Instance.PetDataController.Name);
        }
    }

    private void MinigameTuto2()
    {
        User.Instance.ShowTutorial(Tutorial.MinigameMenuT1, 53, MinigameTuto3);
    }

    private void MinigameTuto3()
    {
        User.Instance.ShowTutorial(Tutorial.MinigameMenuT1, 54, MinigameTuto4);
    }

    private void MinigameTuto4()
    {
        User.Instance.ShowTutorial(Tutorial.MinigameMenuT1, 55, () =>
        {
            User.Instance.UnlockTuto(Tutorial.MiniGameT3);
        });
    }

    private void OnDestroy()
    {
        DestroyMap();
    }

    private void CreateMap()
    {
        // Keeps a single map instance; later calls reuse the handler and canvas groups found here.
        if (_mapPanelRoot != null)
            return;

        _mapPanelRoot = Instantiate(MapCanvasRoot);
        _gameMapHandler = _mapPanelRoot.GetComponentInChildren<UiMiniGameMapHandler>();

        // Each CanvasGroup under the map gets its own fade sequence in ActivateMapPanel.
        _cgs = _mapPanelRoot.GetComponentsInChildren<CanvasGroup>();
    }

    private void DestroyMap()
    {
        if (_mapPanelRoot != null)
        {
            Destroy(_mapPanelRoot.gameObject);
        }
        _gameMapHandler = null;
    }

    /// <summary>
    /// Fades in by activating the panel at zero alpha first, and fades out before deactivating so
    /// the fade stays visible.
    /// </summary>
    private void ActivateSoloPanel(bool activate)
    {
        CanvasGroup cg = SoloPanel.GetComponent<CanvasGroup>();

        if (activate)
        {
			DOTween.Sequence()
			.AppendCallback(() =>
			{
				cg.gameObject.SetActive(true);
			})
			.AppendCallback(() =>
			{
				cg.alpha = 0f;
			})
			.Append(cg.DOFade(1f, FadeDuration))
			.Play();
        }
        else
        {
			DOTween.Sequence()
			.Append(cg.DOFade(0f, FadeDuration))
			.AppendCallback(() =>
			{
				cg.gameObject.SetActive(false);
			})
			.Play();
        }
    }

    private void ActivateMapPanel(bool activate)
    {
        CreateMap();

        // The pet is scaled to zero before the map fades out and back to one after it fades in,
        // keeping it hidden during transitions.
        Transform petTransform = _gameMapHandler.PetAnim.transform;

        if (activate)
        {
            foreach (var iCg in _cgs)
            {
				DOTween.Sequence()
				.AppendCallback(() =>
				{
					iCg.gameObject.SetActive(true);
				})
				.AppendCallback(() =>
				{
					iCg.alpha = 0f;
				})
				.Append(iCg.DOFade(1f, FadeDuration))
				.AppendCallback(() =>
				{
					petTransform.localScale = Vector3.one;
				})
				.Play();
            }
        }
        else
        {
            foreach (var iCg in _cgs)
            {
				DOTween.Sequence()
				.AppendCallback(() =>
				{
					petTransform.localScale = Vector3.zero;
				})
				.Append(iCg.DOFade(0f, FadeDuration))
				.AppendCallback(() =>
				{
					iCg.gameObject.SetActive(false);
				})
				.Play();
            }
        }
    }

	private void ActivateFooterPanel(bool activate)
	{
		CanvasGroup cg = FooterPanel.GetComponent<CanvasGroup>();

		if (activate)
		{
			DOTween.Sequence()
			.AppendCallback(() =>
			{
				cg.gameObject.SetActive(true);
			})
			.AppendCallback(() =>
			{
				cg.alpha = 0f;
			})
			.Append(cg.DOFade(1f, FadeDuration))
			.Play();
		}
		else
		{
			DOTween.Sequence()
			.Append(cg.DOFade(0f, FadeDuration))
			.AppendCallback(() =>
			{
				cg.gameObject.SetActive(false);
			})
			.Play();
		}
	}

    public void SelectGame(int gameId)
    {
        AudioManager.Play("event:/GUI/GUI_MenuStart");
        
        // The map handler is given the game id before its panel starts fading in.
        _gameMapHandler.Init(gameId);
        ActivateSoloPanel(false);
        ActivateFooterPanel(false);
        ActivateMapPanel(true);

        // While the map is shown, back fades it out and brings back the list and footer.
        GlobalInputManager.Instance.OnBack(() =>
        {
            ActivateMapPanel(false);
            ActivateSoloPanel(true);
            ActivateFooterPanel(true);
        });
    }
}
