/*
 * Spins its object about the z axis at 100 degrees per second, independent of frame rate.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

    #region Mono_methods

	void Update(){
		transform.Rotate(Vector3.forward * 100 * Time.deltaTime);
	}

    #endregion
}
