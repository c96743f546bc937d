/*
 * A waterfall prop that stops its particle effect on Reset and plays it on Activate; Reset looks
 * up and caches the ParticleSystem first.
 */
using UnityEngine;

public class WatterFalling : MonoBehaviour, ILevelProp {
	// Store a reference to the particle system
	ParticleSystem particles;
	
	public void Reset() {
		if(particles==null) {
			particles = GetComponent<ParticleSystem>();
		}
		particles.Stop();
	}
	
	public void Activate() {
		particles.Play();
	}
	
	public void Apply() {
	}
	
	public void RecalculateTimeTillActivation() {
	}
}
