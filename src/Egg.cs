/*
 * The hatching egg, broken by four taps. Start spawns the egg animation for the pet's type. Each
 * tap shakes the egg. If no hit animation is playing and life remains, a tap also plays the next
 * hit sequence, and that animation's end costs one life. At zero life the break sequence plays.
 * The pet and its in-game UI are then revealed, and the egg destroys itself once the burst
 * particles have died.
 */
using System.Collections;
using DG.Tweening;
using GAF.Core;
using UnityEngine;

public class Egg : MonoBehaviour {
    private const int _baseLife = 4;
    private int _life;

    private GAFBakedMovieClip _gafBakedMovieClip;
    private bool _touched;
    public GameObject EggExplosionParticlePrefab;

    private ParticleSystem _ps;
    private Tweener              _shakeTween;

    void Start() {
        GameObject egg = Instantiate(AnimationResourceLibrary.Instance.GetEggAnimation(GameHandler.Instance.PetDataController.PetType));
        var transform = egg.transform;
        transform.SetParent(this.transform);
        transform.localPosition = Vector3.zero;
        transform.localScale = new Vector3(0.01f, 0.01f, 1);
        _life = _baseLife;
        _gafBakedMovieClip = egg.GetComponent<GAFBakedMovieClip>();
        _gafBakedMovieClip.setSequence("Statique_Oeuf", true);

        // The shake tween is built once, kept alive and paused, so every tap can restart it, even
        // taps that are otherwise ignored.
        _shakeTween = this.transform.DOShakeScale(1.0f, 0.1f).SetAutoKill(false).Pause();
    }

    public void OnTouch() {
        _shakeTween.Restart();
        if (_touched || _life <= 0) {
            return;
        }
        _touched = true;
        _gafBakedMovieClip.settings.wrapMode = GAFInternal.Core.GAFWrapMode.Once;
        // Picks the hit sequence by remaining life. At life 4 it is "Touche_Oeuf". At life 3,
        // count is 2, giving "Touche_Oeuf02", and at life 1 it is "Touche_Oeuf04".
        int count = _baseLife - _life + 1;
        string sequence = "Touche_Oeuf" + (_life >= _baseLife ? string.Empty : "0" + count);
        Debug.Log("sequence = " + sequence);
        _gafBakedMovieClip.setSequence(sequence, true);
        // Subscribed only on the first hit, so the handler is attached once. It is removed when
        // the egg breaks.
        if (_life == _baseLife) {
            _gafBakedMovieClip.on_stop_play += OnTouchAnimationEnd;
        }
    }

    void OnTouchAnimationEnd(GAFInternal.Core.IGAFMovieClip obj) {
        // Clearing the flag lets the next tap start the following hit.
        _touched = false;
        _life--;
        if (_life > 0) {
            return;
        }
        _gafBakedMovieClip.on_stop_play -= OnTouchAnimationEnd;
        _gafBakedMovieClip.setSequence("Breack_Oeuf", true);
        StartCoroutine(OnEnd());
    }

    IEnumerator OnEnd() {
        yield return new WaitForSeconds(0.3f);
        GameObject go = Instantiate(EggExplosionParticlePrefab);
        go.transform.SetParent(transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, 0.5f, 0);
        _ps = go.GetComponent<ParticleSystem>();

        Pet.Instance.gameObject.SetActive(true);
        CanvasGroup canvas = Pet.Instance.InGameUiController.GetComponent<CanvasGroup>();
        canvas.DOFade(1, 1).OnComplete(() => { canvas.interactable = true; });
        Pet.Instance.PetAnimationHandler.PlayAnimOneShot(AnimationSequences.WinSequence);
    }

    public void Update() {
        // _ps stays null until OnEnd spawns the particles, so the egg is destroyed only after that
        // burst ends.
        if (_ps && !_ps.IsAlive()) {
            Destroy(gameObject);
        }
    }

}
