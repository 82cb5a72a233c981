/*
 * Plays a rising run of clips: each playSound call moves one clip further through soundClipList,
 * holding at the last, and the run starts over from the first clip once 0.5 seconds pass with no
 * call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioSource source ;
	public List<AudioClip> soundClipList ;

	private int soundPlayIndex = -1;
	public static SoundManager instance;

	/// <summary>
	/// Starts false, so nothing plays until soundOnOff(true).
	/// </summary>
	bool IS_SOUND_ON ;


	void Awake () {
		instance = this;
	}

	public void playSound(){
		if(!IS_SOUND_ON){
			return ;
		}
		if(soundPlayIndex < soundClipList.Count - 1){
			
			soundPlayIndex ++ ;
		}
		source.PlayOneShot(soundClipList[soundPlayIndex],0.5f);

		// Restarting the timer means three calls 0.2 s apart play clips 0, 1 and 2, and the index
		// resets 0.5 s after the third.
		StopCoroutine("soundStopperThread");
		StartCoroutine("soundStopperThread");
	}

	IEnumerator soundStopperThread(){
		yield return new WaitForSeconds(0.5f);
		stopSound();
	}

	public void stopSound(){
		soundPlayIndex = -1 ;
	}

	public void soundOnOff(bool state){
		IS_SOUND_ON = state ;
	}
}
