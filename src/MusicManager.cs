using UnityEngine;

/// <summary>
/// Kept across scenes; plays the lose sound.
/// </summary>
public class MusicManager : MonoBehaviour {

    public static MusicManager Instance;
    public AudioSource loseSound;

    void Awake () {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlayLoseSound()
    {
        loseSound.Play();
    }
}
