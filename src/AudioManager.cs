using UnityEngine;

public class AudioManager : MonoBehaviour {
	
    // Variables
    GameObject audioGroup;

	// Use this for initialization
	void Start () {
        audioGroup = GameObject.Find("AudioGroup");
	}
	
    /// <summary>
    /// Plays the AudioSource on the child of AudioGroup whose name matches sound exactly.
    /// </summary>
    public void PlaySound(string sound)
    {
        AudioSource newSound = audioGroup.transform.FindChild(sound).GetComponent<AudioSource>();
        newSound.Play();
    }

	// Update is called once per frame
	void Update () {
	
	}
}
