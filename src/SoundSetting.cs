/*
 * Mutes or unmutes every AudioSource in the array together, by setting each source's mute flag.
 */
using UnityEngine;

public class SoundSetting : MonoBehaviour {

	public AudioSource[] sounds;

	public void MuteSound () {
		foreach (AudioSource sound in sounds) {
			sound.mute = true;
		}
	}

	public void EnableSound () {
		foreach (AudioSource sound in sounds) {
			sound.mute = false;
		}
	}
}
