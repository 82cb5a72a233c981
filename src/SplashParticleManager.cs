/*
 * Reuses a fixed pool of particle systems in rotation to show coloured splashes attached to a
 * given transform, and can return the whole pool to the parent the first one had at Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplashParticleManager : MonoBehaviour {

	public List<ParticleSystem> splashParticles ;
	private int splashParticleIndex = 0 ;

	public static SplashParticleManager instance ;
	private Transform splashParticlesParentOnStart;

	void Start () {
		instance = this;
		splashParticlesParentOnStart = splashParticles[0].transform.parent;
		
	}

	
	public void PlaySplashParticle (Transform part,Color color) {
		
		// Round-robin pick: with 4 systems the sixth call, counter 5, reuses system 1.
		int index = splashParticleIndex % splashParticles.Count ;
		
		splashParticles[index].transform.position = new Vector3(0 , 0.85f , part.position.z - 0.45f);
		// The position is set in world space before parenting, so the splash then moves with part.
		splashParticles[index].transform.SetParent(part);

		ParticleSystem ps = splashParticles[index];
		ps.startColor = color;

		ParticleSystem ps2 = splashParticles[index].transform.GetChild(0).GetComponent<ParticleSystem>();
		ps2.startColor = color;

		splashParticles[index].Play();

		splashParticleIndex ++;

	}

	public void ResetSplashParticlesParentAsNull () {
		for(int i = 0 ; i < splashParticles.Count ; i++){
			splashParticles[i].transform.SetParent(splashParticlesParentOnStart);
		}
	}
}
