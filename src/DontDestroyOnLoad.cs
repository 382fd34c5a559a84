/*
 * Keeps the GameObject that carries this component alive across scene loads.
 */
using DG.Tweening;
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
	private void Awake () {
		DontDestroyOnLoad (this);
	}
}
