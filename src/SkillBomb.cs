/*
 * A blast object: it plays a sound and removes itself after 0.6 seconds. Meanwhile it destroys
 * each SimpleObject it touches unless the local player's skill2_level spares or detonates it.
 */
using UnityEngine;
using System.Collections;

public class SkillBomb : MonoBehaviour {

	// Use this for initialization
	void Start () {
		MediaPlayer.Instace.PlaySound ("boom");
		StartCoroutine (DestroySelf ());
	}

	void OnTriggerEnter(Collider other)
	{
		SimpleObject so = other.GetComponent<SimpleObject> ();
		if (so != null) {
			// Level 0 spares all. Levels 1 and 2 detonate smog (15) and TNT (14) instead of
			// destroying them. Levels 2 and 3 spare ids 4 to 7. Levels 4 and 5 spare ids 4 to 11
			// and kill a mouse through Dead. Any other level destroys.
			switch(PlayerData.instance.skill2_level){
			case 0:
				return;
			case 1:
				if(so.id ==15){
					(so as SmogBomb).Bomb();
					return;
				}
				if(so.id ==14){
					(so as TNTObject).Bomb();
					return;
				}
				break;
			case 2:
				if(so.id ==15){
					(so as SmogBomb).Bomb();
					return;
				}
				if(so.id ==14){
					(so as TNTObject).Bomb();
					return;
				}
				if(so.id >3 &&so.id <8){
					return;
				}
				break;
			case 3:
				if(so.id >3 &&so.id <8){
					return;
				}
				break;
			case 4:
			case 5:
				if(so.id >3 &&so.id <12){
					return;
				}
				if(so.id ==13){
					(so as MouseObject).Dead();
					return;
				}
				break;
			}
			Debug.Log ("Boomb: " + other.name);
			PlayerData.instance.OnDestroyObj(so);
			Destroy(so.gameObject);
		}
	}

	IEnumerator DestroySelf()
	{
		yield return new WaitForSeconds (0.6f);
		Destroy (gameObject);
	}

}
