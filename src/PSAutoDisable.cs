/*
 * Deactivates its object once the attached particle system has no live particles, checking every
 * frame; without a ParticleSystem it does nothing.
 */
using UnityEngine;

public class PSAutoDisable : MonoBehaviour {

	// Use this for initialization
    private ParticleSystem ps;
	
    public void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    public void Update()
    {
        if (ps)
        {
            if (!ps.IsAlive())
            {
                gameObject.SetActive(false);
            }
        }
    }
}
