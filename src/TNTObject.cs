/*
 * A TNT item: Bomb hides its sprite, plays the blast animation and widens its sphere collider to
 * radius 100. It then destroys each SimpleObject that enters, except id 4, and removes itself
 * after 0.6 seconds.
 */
using UnityEngine;
using System.Collections;

public class TNTObject : SimpleObject {

	public UISprite sprite;
	public GameObject anim;
	private bool trigBomb;

	public void Bomb()
	{
		MediaPlayer.Instace.PlaySound ("boom");
		sprite.enabled = false;
		anim.SetActive (true);
		trigBomb = true;
		(collider as SphereCollider).radius = 100;
		StartCoroutine (DestroySelf ());
	}

	void OnTriggerEnter(Collider other)
	{
		// Contacts before Bomb are ignored.
		if (!trigBomb)
			return;
		SimpleObject so = other.GetComponent<SimpleObject> ();
		if (so != null) {
			if(so.id ==4){
				return;
			}
			Debug.Log ("Boomb: " + other.name);
			PlayerData.instance.OnDestroyObj(so);
			Destroy(so.gameObject);
		}
	}
	
	IEnumerator DestroySelf()
	{
		yield return new WaitForSeconds (0.6f);
		PlayerData.instance.OnDestroyObj (this);
		Destroy (gameObject);
	}

}
