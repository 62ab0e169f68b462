/*
 * Ends a two-player match. ShowResult chooses the winner and loser from the local and other
 * PlayerData and sets a result code: 0 means the master side won, 1 the slave side won and 2 a
 * draw. It then fills the labels, replays this panel's tweens and starts AnimCoroutine. The
 * coroutine reveals the win and lose sprites on a timer, after which SetOnWinner sets the two
 * avatar animations from the same code and the local outcome picks the sound and effects. Start
 * must run first, because it sizes the effect array from animCount.
 */
using UnityEngine;
using System.Collections;

public class MultiResult : MonoBehaviour {

	public int animCount;
	/// <summary>
	/// Fetched with GetComponents on each access, so the tweens played are whatever the object
	/// holds at that moment.
	/// </summary>
	private UITweener[] tweens{
		get{
			return GetComponents<UITweener>();
		}
	}
	
	public UILabel[] winnerInfos;
	public UILabel[] loserInfos;
	public GameObject buttonExit;

	public UISpriteAnimation playerM;
	public UISpriteAnimation playerS;
	public GameObject mWinbg;
	public GameObject sWinbg;
	public UISprite sWin;
	public UISprite sLost;
	private UITweener[] tWin{
		get{
			return sWin.GetComponents<UITweener>();
		}
	}
	private UITweener[] tLost{
		get{
			return sLost.GetComponents<UITweener>();
		}
	}
	public UISpriteAnimation loseAnim;

	public GameObject animPrefab;

	private GameObject[] anims;
	private PlayerData winner;
	private PlayerData loser;

	void Start () {
		UIEventListener.Get (buttonExit).onClick = OnClickExit;
		anims = new GameObject[animCount];
	}
	

	public void ShowResult(bool otherExit,int mScore,int mCoin,int sScore,int sCoin){
		MediaPlayer.Instace.musicPlayer.Pause ();
		int resultCode=0;
		// When the other player left, the local player wins, and the code names the local player's
		// side so SetOnWinner animates the right avatar.
		if (otherExit) {
			winner = PlayerData.instance;
			loser = PlayerData.other;
			resultCode =	Global.playerMode == Global.MODE_MASTER ? 0 : 1;
		} else if (mScore == sScore) {
			// A draw lists M as the winner, so the winner labels and M's numbers name the same side.
			winner = Global.playerMode == Global.MODE_MASTER ? PlayerData.instance : PlayerData.other;
			loser = Global.playerMode == Global.MODE_SLAVE ? PlayerData.instance : PlayerData.other;
			resultCode = 2;
		} else if (mScore > sScore) {
						winner = Global.playerMode == Global.MODE_MASTER ? PlayerData.instance : PlayerData.other;
						loser = Global.playerMode == Global.MODE_SLAVE ? PlayerData.instance : PlayerData.other;
						resultCode = 0;
				} else {
						winner = Global.playerMode == Global.MODE_SLAVE ? PlayerData.instance : PlayerData.other;
						loser = Global.playerMode == Global.MODE_MASTER ? PlayerData.instance : PlayerData.other;
			resultCode = 1;
		}
		winnerInfos[0].text = winner.nickname;
		winnerInfos[1].text = winner.level.ToString();
		// Code 1 means the slave side won, so its numbers go on the winner row: master 120 and
		// slave 150 give code 1, showing 150 for the winner and 120 for the loser.
		winnerInfos[3].text = resultCode == 1 ? sScore.ToString () : mScore.ToString ();
		winnerInfos[4].text = resultCode == 1 ? sCoin.ToString () : mCoin.ToString ();

		loserInfos [0].text = loser.nickname;
		loserInfos [1].text = loser.level.ToString ();
		loserInfos[3].text = resultCode==1? mScore.ToString () :sScore.ToString () ;
		loserInfos[4].text = resultCode==1? mCoin.ToString () :sCoin.ToString () ;

		NGUITools.SetActive (gameObject, true);

		foreach (UITweener t in tweens) {
			t.ResetToBeginning();
			t.PlayForward();
		}

		// Win effects are chosen by whether the local player is the winner, so after a tie selfWin
		// is true on the M side, though code 2 is handled first.
		StartCoroutine (AnimCoroutine (winner == PlayerData.instance, resultCode));
	}

	IEnumerator AnimCoroutine(bool selfWin,int resultCode)
	{
		// Three 0.8 second waits, about 2.4 seconds, pass before the avatars change.
		yield return new WaitForSeconds (0.8f);
		NGUITools.SetActive (sWin.gameObject, true);
		yield return new WaitForSeconds (0.8f);
		NGUITools.SetActive (sLost.gameObject, true);
		yield return new WaitForSeconds (0.8f);

		SetOnWinner (resultCode);
		if (resultCode == 2) {
			for(int i=0;i<anims.Length;i++){
				anims[i] = NGUITools.AddChild(gameObject,animPrefab);
				// With int arguments Random.Range excludes its maximum, so effects land at x from
				// -300 to 299 and y from -200 to 199.
				anims[i].transform.localPosition = new Vector3(Random.Range(-300,300),Random.Range(-200,200),0);
				yield return new WaitForSeconds(0.5f);
			}
			yield break;
		}

		if (selfWin) {
			MediaPlayer.Instace.PlaySound("guoguan");
			for(int i=0;i<anims.Length;i++){
				anims[i] = NGUITools.AddChild(gameObject,animPrefab);
				anims[i].transform.localPosition = new Vector3(Random.Range(-300,300),Random.Range(-200,200),0);
				yield return new WaitForSeconds(0.5f);
			}
			yield break;
		}
		MediaPlayer.Instace.PlaySound("shibai");
		loseAnim.gameObject.SetActive (true);
	}


	void SetOnWinner(int resultCode){
		switch (resultCode) {
				case 0:
						// Avatar 0 picks the plain prefix, and any other avatar picks the one
						// starting with f.
						playerM.namePrefix = winner.avatar ==0 ? "win" : "fwin";
						playerM.enabled = true;
						playerS.namePrefix = loser.avatar==0? "failed" : "ffailed";
						playerS.enabled = true;
						NGUITools.SetActive (mWinbg, true);
						break;
				case 1:
						playerS.namePrefix = winner.avatar==0 ? "win" : "fwin";
						playerS.enabled = true;
						playerM.namePrefix = loser.avatar==0? "failed" : "ffailed";
						playerM.enabled = true;
						NGUITools.SetActive (sWinbg, true);
						break;
				// A draw leaves both avatar animations and win backgrounds as they were.
				case 2:
						break;
				}
		}

	void OnClickExit(GameObject go)
	{
		Global.panelLoading.SetActive (true);
		StartCoroutine (LoadingCoroutine ());
		MediaPlayer.Instace.PlayBGM ("login");
	}

	IEnumerator LoadingCoroutine()
	{
		// Yielding the async load keeps the coroutine alive until the scene has loaded.
		yield return Application.LoadLevelAsync ("test_chapters");
	}
}
