/*
 * Keeps a butterfly animation hidden for a random 20 to 40 seconds, then shows and plays it; each
 * time playback stops it is hidden again and a new wait is drawn.
 */
using System;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;

public class Butterflies : MonoBehaviour
{
    public GAFBakedMovieClip GAFBakedMovieClip;
    const float _sleepBaseDuration = 20;
    const float _sleepMaxDuration = 40;

    bool _animated;
    float _automaticDuration;

    private void Start()
    {
        GAFBakedMovieClip.on_stop_play += clip =>
        {
            InitAutomaticDuration();
        };
        InitAutomaticDuration();
    }

    private void InitAutomaticDuration()
    {
        GAFBakedMovieClip.SetAlpha(0);
        _automaticDuration = UnityEngine.Random.Range(_sleepBaseDuration, _sleepMaxDuration);
        _animated = false;
    }

    private void Update()
    {
        if (_animated)
        {
            return;
        }

        // The countdown runs only while the clip is hidden, so a draw of 25 plays it after about
        // 25 seconds.
        _automaticDuration -= Time.deltaTime;
        if (_automaticDuration <= 0)
        {
            GAFBakedMovieClip.SetAlpha(1);
            GAFBakedMovieClip.setDefaultSequence(true);
            _animated = true;
        }
        
    }
}
