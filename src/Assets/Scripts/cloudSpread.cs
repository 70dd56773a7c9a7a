/*
 * Keeps a legacy emitter's particles alive by rewriting their energy every frame, and again in
 * LateUpdate.
 */
using UnityEngine;

public class cloudSpread : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		ParticleEmitter ParticleScript = GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
		
		if( ParticleScript != null )
		{
			Particle[] m_particles = ParticleScript.particles;
			for( int i = 0; i < m_particles.Length; i++ )
			{
				m_particles[i].energy =0.5f;
				
				// Energy becomes 0.5 plus i mod 16: particle 17 gets 1.5, and all values stay
				// between 0.5 and 15.5.
				m_particles[i].energy += (i % 16);
			}
			ParticleScript.particles = m_particles;
		}
		else
		{
			Debug.LogError( "ERROR cant find particle emitter on this cloud object" );
		}
	}

	void LateUpdate()
	{
		Update();
	}
}
