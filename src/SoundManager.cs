using UnityEngine;

/// <summary>
/// Plays the game's sounds on the AudioSource beside it.
/// </summary>
public class SoundManager : MonoBehaviour {

	public AudioClip newGameStart;

	public void PlayNewGameStart () {
		GetComponent<AudioSource>().PlayOneShot(newGameStart);
	}
}
