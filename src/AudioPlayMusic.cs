/*
 * Looks up the object tagged "AudioManager" and, when Play runs (at Start if PlayOnStart is set),
 * asks it to enter the music state named by MusicToPlay.
 */
using UnityEngine;
using Pelnerix.OMG.Audio;

public class AudioPlayMusic : MonoBehaviour {

	public string MusicToPlay;
	public bool PlayOnStart;
	
	public void Start()
	{
		if(PlayOnStart)
		{
			Play();
		}
	}

	public void Play()
	{
		GameObject go = GameObject.FindWithTag("AudioManager");
		if (go == null)
			return;
		AudioManager am = go.GetComponent<AudioManager>();	
		StartCoroutine(am.NotifyStateEnter(MusicToPlay));
	}
}
