/*
 * Registers its object as Global.panelLoading, makes the panel fully opaque and hides it until it
 * is shown.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

	void Awake () {
		Global.panelLoading = gameObject;
		GetComponent<UIPanel> ().alpha = 1;
		gameObject.SetActive (false);
	}


}
