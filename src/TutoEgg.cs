/*
 * Shakes an egg at random intervals once the component is enabled, with a sound on each shake.
 * Start builds one reusable shake sequence and picks the first delay. Update counts the delay
 * down, then restarts the sequence and draws a new delay.
 */
using DG.Tweening;
using Pelnerix.OMG.Audio;
using UnityEngine;

public class TutoEgg : MonoBehaviour {
    public PetType DrarovioType;
    private float _minDelay = 2;
    private float _maxDelay = 8;

    private float _delay = -1;
    private Sequence _eggShake;
    public bool Shaking;

    // Use this for initialization
    void Start ()
    {
        // Update does not run until something enables this component again.
        enabled = false;
        _eggShake = DOTween.Sequence ();
        // Shaking is true only while the scale shake plays; SetAutoKill(false) keeps the sequence
        // alive so Restart can replay it.
        _eggShake.AppendCallback (delegate { Shaking = true; })
                 .Append (transform.DOShakeScale (1, 0.001f, 10, 90))
                 .AppendCallback (delegate { Shaking = false; })
                 .SetAutoKill (false)
                 .Pause ();
        
        LaunchEggShake ();
    }

    private void LaunchEggShake ()
    {
        // A new wait of between 2 and 8 seconds before the next shake.
        _delay = Random.Range (_minDelay, _maxDelay);
    }

    // Update is called once per frame
    void Update () {
        _delay -= Time.deltaTime;
        if (_delay > 0) return;
        Shake ();
    }

    private void Shake ()
    {
        _eggShake.Restart ();
        AudioManager.Play("event:/GUI/GUI_Eggs");
        LaunchEggShake ();
    }
}
