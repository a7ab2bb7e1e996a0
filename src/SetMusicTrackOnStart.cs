using UnityEngine;

public class SetMusicTrackOnStart : MonoBehaviour {

    public Music Track;

    // Use this for initialization
	void Start () {
        // Runs in Start, so MusicManager.Instance must already exist.
        MusicManager.Instance.SetTrack(Track);
	}
}
