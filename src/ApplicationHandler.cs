/*
 * On quit, saves the current volume to PlayerPrefs first, then stops the socket thread and closes
 * the connection.
 */
using UnityEngine;

public class ApplicationHandler : MonoBehaviour {

	void OnApplicationQuit () {
		Debug.Log("ApplicationQuit");
		PlayerPrefs.SetFloat(Constants.KEY_PRE_VOLUME, Global.volume);
		SocketConnection.instance.AbortThread ();
		SocketConnection.instance.Closed ();
	}
}
