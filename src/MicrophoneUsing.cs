/*
 * Records looping ten-second default-microphone audio at 44.1 kHz, then plays it back.
 */
using UnityEngine;

public class MicrophoneUsing : MonoBehaviour {

	public AudioClip record;
	
	public void Record() {
		record = Microphone.Start (null, true, 10, 44100);
	}

	public void Play() {
		AudioSource.PlayClipAtPoint (record, Vector3.zero);
	}
}
