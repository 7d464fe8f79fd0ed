using UnityEngine;

/// <summary>
/// Plays the title and match music on its AudioSource, kept across scene loads.
/// </summary>
public class MusicManager : MonoBehaviour {
	public AudioClip mainMusic;
	public AudioClip winMusic;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	public void PlayMainMusic () {
		Play(mainMusic);
	}

	public void PlayWinMusic () {
		Play(winMusic);
	}

	void Play (AudioClip clip) {
		AudioSource source = GetComponent<AudioSource>();
		source.clip = clip;
		source.Play();
	}
}
