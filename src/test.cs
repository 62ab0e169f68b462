/*
 * Test behaviour with two buttons. The first spawns three WinnerAnim copies one after another at
 * random spots. The second adds a Mouse prefab under rock_area.
 */
using UnityEngine;
using System.Collections;

public class test : MonoBehaviour {

	public GameObject button_01;
	public GameObject button_02;
	public GameObject rock_area;
	GameObject rock;

	/// <summary>
	/// Calls Resources.Load on every access, not once.
	/// </summary>
	GameObject anim{
		get{return Resources.Load("Prefabs/WinnerAnim") as GameObject;}
	}

	GameObject gameobj{
		get{
			return Resources.Load("Prefabs/Mouse") as GameObject;
		
		}
	}
	// Use this for initialization
	void Start () {
		UIEventListener.Get (button_01).onClick = onClickButton;
		UIEventListener.Get (button_02).onClick = onClickButton;
	}

	void onClickButton(GameObject go){
		if (go == button_01) {
			StartCoroutine(AnimCoroutine());
		}
		if (go == button_02) {
			rock = NGUITools.AddChild(rock_area,gameobj);
			rock.transform.localPosition = new Vector3(Random.Range(-400,400),Random.Range(-300,300),0);
			rock.transform.localPosition = new Vector3(30,-10,0);
		}
	}
	/// <summary>
	/// Each copy is destroyed 0.3 seconds after it appears and before the next one is made, so at
	/// most one is visible at a time.
	/// </summary>
	IEnumerator AnimCoroutine(){
		GameObject[] anims = new GameObject[3];
		for (int i = 0; i < anims.Length; i++) {
			anims[i] = NGUITools.AddChild(button_01.transform.parent.gameObject,anim);
			anims[i].transform.localPosition = new Vector3(Random.Range(-300,300),Random.Range(-200,200),0);
			yield return new WaitForSeconds(0.3f);
			Destroy(anims[i]);
		}
	
	}

}
