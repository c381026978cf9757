/*
 * Records up to 20 seconds from the default microphone into the AudioSource's clip, saves the take
 * as a WAV file and plays it back sped up. While it records or plays, the pet runs a listen or
 * talk loop and an audio snapshot changes the game mix. Start turns every button off, then
 * LoadRecordFile reloads any saved take and turns Record back on, and Play too if a take loaded.
 * Record and Play toggle a three-state machine. Update counts the recording down, detects the end
 * of playback and drives the progress slider, and stopping a recording trims the clip to the
 * captured length and saves it.
 */
using Pelnerix.OMG.Audio;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class MenuMicro : MonoBehaviour
{
    public Button BtnRecord;
    public Button BtnPlay;
    public Button BtnStop;
    public Button BtnBack;
    public Slider ProgressSlider;

    AudioSource _audioSource;
    float[] _samples;
    AudioClip _audioClip;

    /// <summary>
    /// Frequency range of the default device; _maxFreq is the rate used both to record and to
    /// rebuild the trimmed clip.
    /// </summary>
    int _minFreq, _maxFreq;
    /// <summary>
    /// Recording cap in seconds, passed to Microphone.Start and used as the slider's denominator
    /// while recording.
    /// </summary>
    const int _recMaxDuration = 20;
    /// <summary>
    /// Holds seconds left while Recording but the clip's sample count while Playing; Update reads
    /// it according to the state.
    /// </summary>
    float _currentDuration;

    const string RecordFileName = "DofusPetRecord.wav";

    /// <summary>
    /// Record and PlayMicRecord branch on this to choose between starting and stopping.
    /// </summary>
    MicroState _currentMicroState;

    /// <summary>
    /// Started in StartRecording and stopped in StopMicRecord.
    /// </summary>
    private FMOD.Studio.EventInstance _muteAllSnapshot;
    /// <summary>
    /// Started by StartPlaying and stopped on pause or stop.
    /// </summary>
    private FMOD.Studio.EventInstance _mutePlaySnapshot;

    enum MicroState
    {
        Idle,
        Recording,
        Playing
    };

    void Awake()
    {
        BtnRecord.onClick.AddListener(Record);
        BtnPlay.onClick.AddListener(PlayMicRecord);
        BtnStop.onClick.AddListener(StopPlaying);
    }

    void Start()
    {
        _currentMicroState = MicroState.Idle;

        // With no device, Record stays off and the rest of setup, including fetching _audioSource,
        // is skipped.
        if (Microphone.devices.Length <= 0)
        {
            Debug.LogWarning("[Microphone] Microphone not connected!");
            BtnRecord.interactable = false;
            return;
        }

        Microphone.GetDeviceCaps(null, out _minFreq, out _maxFreq);

        // Unity reports 0 for both bounds when the device accepts any rate, so 44100 Hz is used in
        // that case.
        if (_minFreq == 0 && _maxFreq == 0)
        {
            _maxFreq = 44100;
        }

        _audioSource = transform.GetComponent<AudioSource>();
        BtnPlay.interactable = false;
        BtnRecord.interactable = false;
        BtnStop.interactable = false;

        StartCoroutine(LoadRecordFile());
    }

    void OnDestroy()
    {
        StopMicRecord();
        StopPlaying();
    }

    void Update()
    {
        // If the menu is hidden mid-action, both stop routines run so the snapshots and the pet
        // animation are restored.
        if (!gameObject.activeInHierarchy && _currentMicroState != MicroState.Idle)
        {
            StopPlaying();
            StopMicRecord();
            return;
        }

        if (_currentMicroState == MicroState.Idle)
        {
            return;
        }

        // Recording ends by itself when the countdown reaches zero; playback ends once the source
        // stops at the clip's end (timeSamples then goes back to 0) or timeSamples passes the
        // clip's sample count, which pitch does not change.
        if (_currentMicroState == MicroState.Recording && _currentDuration <= 0)
        {
            StopMicRecord();
        }
        else if (_currentMicroState == MicroState.Playing && (!_audioSource.isPlaying || _audioSource.timeSamples >= _currentDuration))
        {
            StopPlaying();
        }

        if (_currentMicroState == MicroState.Recording)
        {
            _currentDuration -= Time.deltaTime;
        }

        // update slider
        ProgressSlider.value = _currentMicroState == MicroState.Recording ? 1.0f - (_currentDuration / _recMaxDuration) : (float)_audioSource.timeSamples / _currentDuration;
    }

    public void Record()
    {
        // Play turns Record off, so in practice the else branch ends a recording.
        if (_currentMicroState == MicroState.Idle)
        {
            StartRecording();
        }
        else // the user stopped recording
        {
            StopMicRecord();
        }
    }

    void StartRecording()
    {
        Pet.Instance.PetAnimationHandler.Enabled = false;
        Pet.Instance.PetAnimationHandler.PlayAnimLoop(AnimationSequences.ListenSequence);

        _muteAllSnapshot = AudioManager.Get().PlaySnapshot("Mute_All");

        _currentDuration = _recMaxDuration;
        _currentMicroState = MicroState.Recording;
        BtnPlay.interactable = false;
        BtnStop.interactable = false;
        BtnRecord.GetComponent<SelectionButton>().SetSelected(true);
        BtnPlay.GetComponent<SelectionButton>().SetSelected(false);

        StartCoroutine(RecordRequestAndStart());
    }

    IEnumerator RecordRequestAndStart()
    {
        // Microphone.Start runs only if access is granted; if it is refused, no clip is made and
        // Update still leaves Recording when the countdown reaches zero.
        yield return Application.RequestUserAuthorization(UserAuthorization.Microphone);

        if (Application.HasUserAuthorization(UserAuthorization.Microphone))
        {
            // Uses the default device with no looping and makes a 20-second clip sampled at
            // _maxFreq.
            _audioSource.clip = Microphone.Start(null, false, _recMaxDuration, _maxFreq);
        }
    }

    public void PlayMicRecord()
    {
        // Play is turned off while recording, so a non-Idle state here means Playing and the click
        // pauses.
        bool bStart = _currentMicroState == MicroState.Idle;

        if (bStart)
        {
            StartPlaying();
        }
        else
        {
            PausePlaying();
        }
    }

    /// <summary>
    /// Unlike StopPlaying, this keeps the source position so StartPlaying can resume with UnPause.
    /// It also leaves Record off and the slider where it was.
    /// </summary>
    void PausePlaying()
    {
        AudioManager.Get().StopSnapshot(_mutePlaySnapshot);

        Pet.Instance.PetAnimationHandler.Enabled = true;
        Pet.Instance.PetAnimationHandler.ResetStaticAnim();

        BtnPlay.GetComponent<SelectionButton>().SetSelected(false);

        _audioSource.Pause();

        _currentMicroState = MicroState.Idle;
    }

    void StartPlaying()
    {
        _mutePlaySnapshot = AudioManager.Get().PlaySnapshot("Reduce_Mix");
        BtnPlay.GetComponent<SelectionButton>().SetSelected(true);
        Pet.Instance.PetAnimationHandler.Enabled = false;
        Pet.Instance.PetAnimationHandler.PlayAnimLoop(AnimationSequences.TalkSequence);
        BtnRecord.interactable = false;
        BtnStop.interactable = true;

        // Stored as a sample count to compare with timeSamples; pitch 1.75 shortens the playing
        // time but not the count.
        _currentDuration = _audioSource.clip.samples;
        _audioSource.pitch = 1.75f;

        // A nonzero position means an earlier pause, so playback resumes there instead of
        // restarting.
        if (_audioSource.timeSamples > 0)
        {
            _audioSource.UnPause();
        }
        else
        {
            _audioSource.Play();
        }

        _currentMicroState = MicroState.Playing;
    }

    void StopPlaying()
    {
        Pet.Instance.PetAnimationHandler.Enabled = true;
        Pet.Instance.PetAnimationHandler.ResetStaticAnim();
        BtnPlay.GetComponent<SelectionButton>().SetSelected(false);
        AudioManager.Get().StopSnapshot(_mutePlaySnapshot);
        BtnRecord.interactable = true;
        _currentMicroState = MicroState.Idle;
        _audioSource.Stop();
        ProgressSlider.value = 0;
    }

    void StopMicRecord()
    {
        Pet.Instance.PetAnimationHandler.Enabled = true;
        Pet.Instance.PetAnimationHandler.ResetStaticAnim();
        AudioManager.Get().StopSnapshot(_muteAllSnapshot);
        // Play is turned on only if a clip exists, either a loaded take or the one just recorded.
        BtnPlay.interactable = _audioSource.clip != null;
        BtnRecord.GetComponent<SelectionButton>().SetSelected(false);
        _currentMicroState = MicroState.Idle;

        // Position 0 means nothing is being captured, so the current clip and file are left
        // untouched.
        int position = Microphone.GetPosition(null);
        if (position == 0)
        {
            return;
        }

        Microphone.End(null);

        // Get all of our samples from our clip
        var samples = new float[_audioSource.clip.samples];
        _audioSource.clip.GetData(samples, 0);

        // Shorten our array
        var newSamples = new float[position];
        Array.Copy(samples, newSamples, newSamples.Length - 1);

        // Builds a mono clip of exactly position samples, e.g. 3 s at 44100 Hz gives 132300, so
        // playback and the slider end with the take.
        _audioSource.clip = AudioClip.Create("playRecordClip", newSamples.Length, 1, _maxFreq, false);
        _audioSource.clip.SetData(newSamples, 0);

        // LoadRecordFile looks up this same name in persistentDataPath on the next Start.
        SavWav.Save(RecordFileName, _audioSource.clip);
    }

    IEnumerator LoadRecordFile()
    {
        string filepath = Path.Combine(Application.persistentDataPath, RecordFileName);

        using (WWW recordFile = new WWW("file:///" + filepath))
        {
            Debug.Log("[Microphone] Loading record...");

            // The request is polled once per frame; any error leaves only Record turned on.
            while (!recordFile.isDone)
            {
                yield return new WaitForEndOfFrame();
            }

            if (!string.IsNullOrEmpty(recordFile.error))
            {
                Debug.Log("[Microphone] Record load error = " + recordFile.error);
                BtnRecord.interactable = true;
                yield break;
            }

            AudioClip audioClip = recordFile.GetAudioClip();
            _audioSource.clip = audioClip;

            BtnRecord.interactable = true;
            BtnPlay.interactable = true;
        }
    }
}
