/*
 * Scores a single-player stage in two counting phases. ShowResult shows the panel and hides the
 * stars, then waits for the panel tween plus half a second. CalculatResult then counts the score
 * label up from 0 while the other score label counts down, and computes the totals. AddTotalScore
 * drains the time label into the score and counts coins up. When the time tween ends,
 * OnCalculatFinished awards stars, saves progress and unlocks the next stage. The calculating and
 * isAddTotalScore flags let a tap on the touch pad skip ahead without starting phase two twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class ResultControl : MonoBehaviour {

	private float tDuration = 3;
	public UITweener[] tStars;
	public TweenSNum tTime;
	public TweenSNum tScore;
	public TweenSNum tCoin;
	public TweenSNum tOScore;
	public GameControl game;

	private UITweener[] tweens{
		get{
			return GetComponents<UITweener>();
		}
	}

	public GameObject touchPad;
	public GameObject buttonBack;
	public GameObject buttonRestart;
	public GameObject buttonNext;
	public UISpriteAnimation playerAnim;

	public GameObject winbg;

	public GameObject animPrefab;
	public int animCount;
	public UISpriteAnimation loseAnim;

	private bool calculating;
	private bool isAddTotalScore;

	private int totalScore;
	private int totalCoin;
	private int starCount;

	private GameObject[] anims;

	void Start () {
		if (Global.gameMode == Global.MODE_SINGLE) {
			UIEventListener.Get (touchPad).onClick = OnTouchPad;
			UIEventListener.Get (buttonBack).onClick += OnClickBack;
			UIEventListener.Get (buttonRestart).onClick = OnClickRestart;
			UIEventListener.Get (buttonNext).onClick = OnClickNext;
		}

		// Stays disabled until OnCalculatFinished awards at least one star.
		buttonNext.GetComponent<UIImageButton> ().isEnabled = false;

		anims = new GameObject[animCount];
	}


	public void ShowResult(int score,int seconds){
		MediaPlayer.Instace.musicPlayer.Pause ();
		NGUITools.SetActive (gameObject, true);
		touchPad.SetActive (true);

		tTime.label.text = seconds.ToString ();

		foreach (UITweener t in tweens) {
			t.ResetToBeginning();
			t.PlayForward();
		}

		foreach (UITweener t in tStars) {
			t.gameObject.SetActive(false);
		}

		// The delay follows the first tween on this object, plus half a second.
		Invoke ("CalculatResult", tweens[0].duration + 0.5f);
	}

	void CalculatResult()
	{
		tTime.from = tTime.value;
		tTime.to = 0;
		tScore.from = 0;
		tScore.to = tOScore.to;
		// Every remaining second is worth 100 points: score 800 with 12 seconds left gives 800 +
		// 1200 = 2000.
		totalScore = tScore.to + tTime.value * 100;
		tOScore.from = tScore.to;
		// tScore.from is 0 here, so tOScore runs from the score down to 0 while tScore rises to
		// it.
		tOScore.to = tScore.from;
		if (tOScore.value < game.targetScore.value) {
			totalCoin = 0;
		} else {
						// Above target, the excess plus priceScore is scaled by the coin bonus,
						// divided by 20 and truncated: score 1000, target 800, priceScore 200 and
						// coinAddition 0.5 give 400 × 1.5 / 20 = 30.
						totalCoin = (int)((tOScore.value - game.targetScore.value + game.priceScore) * (1 + PlayerData.instance.coinAddition) / 20);
				}
		tCoin.to = totalCoin;
		tCoin.from = 0;
		
		calculating = true;
		
		tTime.duration = tDuration;
		tScore.duration = tDuration;
		tCoin.duration = tDuration;
		tOScore.duration = tDuration;
		
		tOScore.ResetToBeginning ();
		tOScore.PlayForward ();
		tScore.ResetToBeginning ();
		tScore.PlayForward ();
		
		Invoke ("AddTotalScore", tDuration + 0.5f);
	}

	void AddTotalScore()
	{
		isAddTotalScore = true;

		// The handler removes itself in OnCalculatFinished, so it fires once per result.
		EventDelegate.Add (tTime.onFinished, OnCalculatFinished);
		
		// Phase two continues from where phase one stopped rather than from 0.
		tScore.from = tScore.to;
		tScore.to = totalScore;
		
		tTime.ResetToBeginning ();
		tTime.PlayForward ();
		
		tScore.ResetToBeginning ();
		tScore.PlayForward ();

		tCoin.ResetToBeginning ();
		tCoin.PlayForward ();
		
	}

	void ShowStars(int count)
	{
		StartCoroutine (ShowStarsCoroutine (count));
		// Progress is saved at once, while the stars are still being revealed.
		SaveProgress (count);
	}

	IEnumerator ShowStarsCoroutine(int count)
	{
		for (int i=0; i<count; i++) {
			tStars[i].ResetToBeginning();
			tStars[i].gameObject.SetActive(true);
			yield return new WaitForSeconds(0.5f);
		}

		MediaPlayer.Instace.PlaySound("guoguan");

		playerAnim.namePrefix = PlayerData.instance.avatar == 0 ? "win" : "fwin";
		playerAnim.enabled = true;
		NGUITools.SetActive(winbg,true);

		for(int i=0;i<anims.Length;i++){
			anims[i] = NGUITools.AddChild(gameObject,animPrefab);
			anims[i].transform.localPosition = new Vector3(Random.Range(-300,300),Random.Range(-200,200),0);
			yield return new WaitForSeconds(0.5f);
		}
	}

	void OnCalculatFinished()
	{
		EventDelegate.Remove (tTime.onFinished, OnCalculatFinished);

		calculating = false;
		isAddTotalScore = false;
		touchPad.SetActive (false);

		// Thresholds are checked from the highest down: with 3000, 2000 and 1000, a final score of
		// 2500 earns 2 stars.
		if (tScore.value >= game.perfectScore) {
			starCount = 3;
		}
		else if (tScore.value >= game.excellentScore) {
			starCount = 2;
		}
		else if(tScore.value >= game.targetScore.value){
			starCount = 1;
		}
		if (starCount > 0) {
			ShowStars (starCount);
		} else {
			MediaPlayer.Instace.PlaySound("shibai");
			loseAnim.gameObject.SetActive(true);
			playerAnim.namePrefix = PlayerData.instance.avatar == 0 ? "failed" : "ffailed";
			playerAnim.enabled = true;
		}

		// Next unlocks only on a starred stage whose id is below 17.
		if (Global.stageId < 17 && starCount > 0) {
			buttonNext.GetComponent<UIImageButton>().isEnabled = true;
		}
	}

	/// <summary>
	/// Each map keeps one star digit per stage in its own PlayerPrefs string, default "0", indexed
	/// by stageId. Coins are written only when that string changes.
	/// </summary>
	void SaveProgress(int count)
	{
		switch (Global.mapId) {

		case 0:
			string s = PlayerPrefs.GetString("Map1_star","0");
			// A stage past the end appends its digit, which lands on the right index only when
			// stageId equals the length: "32" with stageId 2 and 1 star becomes "321".
			if(Global.stageId > s.Length-1){
				s += count;
				PlayerPrefs.SetString("Map1_star",s);
				PlayerPrefs.SetInt("Coin",PlayerData.instance.coin + totalCoin);
				break;
			}
			string sc = s.Substring(Global.stageId,1);
			// An existing digit is replaced only by a higher count: "213" with stageId 1 and 3
			// stars becomes "233". Replaying for fewer stars saves neither stars nor coins.
			if(int.Parse(sc)<count){
				s =	s.Remove(Global.stageId,1);
				s = s.Insert(Global.stageId,count.ToString());
				PlayerPrefs.SetString("Map1_star",s);
				PlayerPrefs.SetInt("Coin",PlayerData.instance.coin + totalCoin);
			}
			break;
		case 1:
			s = PlayerPrefs.GetString("Map2_star","0");
			if(Global.stageId > s.Length-1){
				s += count;
				PlayerPrefs.SetString("Map2_star",s);
				PlayerPrefs.SetInt("Coin",PlayerData.instance.coin + totalCoin);
				break;
			}
			sc = s.Substring(Global.stageId,1);
			if(int.Parse(sc)<count){
				s =	s.Remove(Global.stageId,1);
				s = s.Insert(Global.stageId,count.ToString());
				PlayerPrefs.SetString("Map2_star",s);
				PlayerPrefs.SetInt("Coin",PlayerData.instance.coin + totalCoin);
			}
			break;
		case 2:
			s = PlayerPrefs.GetString("Map3_star","0");
			if(Global.stageId > s.Length-1){
				s += count;
				PlayerPrefs.SetString("Map3_star",s);
				PlayerPrefs.SetInt("Coin",PlayerData.instance.coin + totalCoin);
				break;
			}
			sc = s.Substring(Global.stageId,1);
			if(int.Parse(sc)<count){
				s =	s.Remove(Global.stageId,1);
				s = s.Insert(Global.stageId,count.ToString());
				PlayerPrefs.SetString("Map3_star",s);
				PlayerPrefs.SetInt("Coin",PlayerData.instance.coin + totalCoin);
			}
			break;
		case 3:
			s = PlayerPrefs.GetString("Map4_star","0");
			if(Global.stageId > s.Length-1){
				s += count;
				PlayerPrefs.SetString("Map4_star",s);
				PlayerPrefs.SetInt("Coin",PlayerData.instance.coin + totalCoin);
				break;
			}
			sc = s.Substring(Global.stageId,1);
			if(int.Parse(sc)<count){
				s =	s.Remove(Global.stageId,1);
				s = s.Insert(Global.stageId,count.ToString());
				PlayerPrefs.SetString("Map4_star",s);
				PlayerPrefs.SetInt("Coin",PlayerData.instance.coin + totalCoin);
			}
			break;
		case 4:
			s = PlayerPrefs.GetString("Map5_star","0");
			if(Global.stageId > s.Length-1){
				s += count;
				PlayerPrefs.SetString("Map5_star",s);
				PlayerPrefs.SetInt("Coin",PlayerData.instance.coin + totalCoin);
				break;
			}
			sc = s.Substring(Global.stageId,1);
			if(int.Parse(sc)<count){
				s =	s.Remove(Global.stageId,1);
				s = s.Insert(Global.stageId,count.ToString());
				PlayerPrefs.SetString("Map5_star",s);
				PlayerPrefs.SetInt("Coin",PlayerData.instance.coin + totalCoin);
			}
			break;
		}
	}

	/// <summary>
	/// Taps count only while calculating. Each tap cancels the pending phase two and shortens every
	/// counting tween to 0.1 seconds, then starts phase two at once unless it is already running.
	/// </summary>
	void OnTouchPad(GameObject go)
	{
		if (!calculating) {
			return;
		}
		CancelInvoke ("AddTotalScore");
		tScore.duration = 0.1f;
		tTime.duration = 0.1f;
		tCoin.duration = 0.1f;
		tOScore.duration = 0.1f;
		if (!isAddTotalScore) {
			AddTotalScore();
		}
	}

	void OnClickBack(GameObject go)
	{
		Global.panelLoading.SetActive (true);
		StartCoroutine (LoadingCoroutine ("test_chapters"));
		MediaPlayer.Instace.PlayBGM ("login");
	}

	void OnClickRestart(GameObject go)
	{
		Global.panelLoading.SetActive (true);
		StartCoroutine (LoadingCoroutine ("Game"));
	}

	void OnClickNext(GameObject go)
	{
		// stageId is a static field, so the raised value survives the reload of the Game scene.
		Global.stageId++;
		Global.panelLoading.SetActive (true);
		StartCoroutine (LoadingCoroutine ("Game"));
	}

	IEnumerator LoadingCoroutine(string name)
	{
		yield return Application.LoadLevelAsync (name);
	}
}
