/*
 * Plays the intro once unless MagicgardenLoadIntro.dontShowIntro is set, then starts a random song
 * each time the source stops.
 */
using UnityEngine;

public class RandomAudio : MonoBehaviour {
	public AudioClip[] songs;
	public AudioClip intro;
	void Awake(){
		
		if(!MagicgardenLoadIntro.dontShowIntro){
			GetComponent<AudioSource>().clip = intro;
			GetComponent<AudioSource>().Play();
		}
	}
	// Update is called once per frame
	void Update () {
		if(!GetComponent<AudioSource>().isPlaying){
			GetComponent<AudioSource>().clip = songs[Random.Range(0,songs.Length)];
			GetComponent<AudioSource>().Play();
		}
	}
}
