/*
 * Runs one player's rope: tRotate swings it, a press on the local click panel stops the swing and
 * extends tHeight to ropeMaxLength, and Update keeps the clamp at the rope's tip. OnHitSth and
 * OnHitBoomb record a catch. When tHeight finishes, OnTHeightFinished scores and destroys the
 * catch, reverses an empty rope at full length, and restarts a mirrored swing once the rope is
 * back. In multiplayer, OnAction sends the swing angle and target, and Attack replays a launch
 * from those two values. Pause stores and restores both tweens' enabled states.
 */
using UnityEngine;

public class RopeControl : MonoBehaviour {

	public TweenHeight tHeight;
	public static int baseSpeed = 550;
	public static int ropeMaxLength = 550;
	public static int ropeMinLength = 30;
	public UISprite dottedLine;
	public TweenRotation tRotate; //摆动
	public ClampControl clamp;
	public UISpriteAnimation playerAnim;
	public GameControl gameControl;
	public AddScore scoreTips;
	public GameObject clickPanel;

	public bool hitSth;
	public bool isMaster;
	private bool isSelf;
	public GameObject lastHit;
	private bool shouldEnableRotate;
	private bool shouldEnableHeight;

	public PlayerData player{
		get{ return isSelf?  PlayerData.instance : PlayerData.other ;}
	}

	void Start()
	{
		// True when this rope's side matches the local player's mode; player then picks the local
		// or the other data.
		isSelf = isMaster == (Global.playerMode == Global.MODE_MASTER);


		if (Global.gameMode == Global.MODE_SINGLE) {
			// With 550 / 5 = 110, the guide line grows 110 units per skill7 level, so level 3
			// gives 330.
			dottedLine.height = ropeMaxLength / 5 * PlayerData.instance.skill7_level;
			UIEventListener.Get (clickPanel).onPress = OnAction;
		} else {
			if( isSelf){
				dottedLine.height = ropeMaxLength / 5 * PlayerData.instance.skill7_level;
				UIEventListener.Get (clickPanel).onPress = OnAction;
			}
		}

		EventDelegate.Add (tHeight.onFinished, OnTHeightFinished);
		playerAnim.GetComponent<UISprite> ().spriteName = player.avatar == 0 ? "easy1" : "feasy1";
		playerAnim.GetComponent<UISprite> ().MakePixelPerfect ();
	}

	void OnAction(GameObject obj, bool isPress)
	{
		if (isPress) {
			Debug.Log ("isPress=" + isPress + ",hitSth=" + hitSth + ",height=" + tHeight.value);
			// A launch needs the rope fully retracted at exactly ropeMinLength. A hit flag still
			// set at that point is cleared so it cannot block the next launch.
			if (hitSth && tHeight.value == ropeMinLength) {
				hitSth = false;
			} else {
				if (hitSth || tHeight.value != ropeMinLength)
						return;
			}
			Debug.Log (gameObject.name + " OnAction");
			if (Global.gameMode == Global.MODE_MULTI) {
				SocketConnection.instance.SendData((int)DataEvent.GAME, "0#"+(isMaster ? "0#" : "1#")+transform.localEulerAngles.z + "#"+tRotate.to.z);
			}
			tRotate.enabled = false;
			tHeight.to = ropeMaxLength;
			// Extension time shrinks as speedAddition grows; at 0 it is 550 / 550 = 1 second.
			tHeight.duration = ropeMaxLength / (baseSpeed * (1 + player.speedAddition));

			tHeight.PlayForward ();
		}
	}

	public void Attack(float angle,float rotateTo)
	{
		// Any catch still held is scored and destroyed before the replayed launch.
		PrepareAttack ();
		tRotate.enabled = false;
		tRotate.to = new Vector3 (0, 0, rotateTo);
		// The swing is set symmetric, from -rotateTo to rotateTo.
		tRotate.from = -tRotate.to;
		transform.localEulerAngles = new Vector3 (0, 0, angle);
		tHeight.to = ropeMaxLength;
		tHeight.duration = ropeMaxLength / (baseSpeed * (1 + player.speedAddition));
		tHeight.PlayForward ();
	}

	void PrepareAttack()
	{
		if (hitSth) {
			if(lastHit != null ){
				RandomBag rb =lastHit.GetComponent<RandomBag>() ;
				if(rb != null ){
					if(!rb.RangeAddScore()){
						gameControl.AddSpeed (isMaster, true);
					}else{
						gameControl.AddScore (CalculateScore(lastHit.GetComponent<SimpleObject> ()), isMaster, true);
					}
				}else{
					gameControl.AddScore (CalculateScore(lastHit.GetComponent<SimpleObject> ()), isMaster, true);
				}
			}
			DestroyLastHit ();
			clamp.OnClamp (false);
			hitSth = false;
		}
		playerAnim.enabled = false;
		playerAnim.GetComponent<UISprite> ().spriteName = player.avatar == 0 ? "easy1" : "feasy1";
		playerAnim.GetComponent<UISprite> ().MakePixelPerfect ();
	}

	public void BombHit()
	{
		DestroyLastHit ();
		clamp.OnClamp (false);
		hitSth = false;
		// Both tweens stay disabled until Pause(false) is called.
		Pause (true);
		clamp.Bomb ();
	}

	float CalculateScore(SimpleObject so)
	{
		// Bonus fractions add to scoreAddition, and the result is score × (1 + add): score 100
		// with skill4 level 2 on item id 2 gives add 0.8 and 180. Ids not listed get only
		// scoreAddition.
		float add = isSelf ? PlayerData.instance.scoreAddition : PlayerData.other.scoreAddition ;
		switch (so.id) {
			case 1:
			case 2:
			case 3:
				add += player.skill4_level * 0.4f;
				break;
			case 4:
			case 5:
			case 6:
			case 7:
				add += player.skill5_level * 0.2f;
				break;
			case 8:
			case 9:
			case 10:
			case 11:
			case 13:
				add += player.skill5_level * 0.1f;
				break;
		}
		return so.score+so.score * add;
	}
	void OnTHeightFinished()
	{
		
		// UITweener.current is the height tween that just ended; its direction tells an extension
		// from a return.
		bool isForward = UITweener.current.direction == AnimationOrTween.Direction.Forward;
		if (hitSth) {
						if(lastHit != null ){
								SimpleObject so = lastHit.GetComponent<SimpleObject> ();
								switch(so.id){
							case 4:
					case 5:
					case 6:
					case 7:
					case 8:
					case 9:
					case 10:
					case 11:
								gameControl.AddScore (CalculateScore(so), isMaster, true);
								break;
							case 12:
								// When the bag's roll fails it gives speed and the angry sound
								// instead of score.
								if (!(so as RandomBag).RangeAddScore ()) {
									if(MediaPlayer.Instace != null){
										MediaPlayer.Instace.PlaySound((player.avatar ==0? string.Empty : "f") + "angry");
									}
									gameControl.AddSpeed (isMaster, true);
								} else {
									gameControl.AddScore (CalculateScore(so), isMaster, true);
								}
								break;
							case 13:
									if( (so as MouseObject).catchJewel){

									}
									gameControl.AddScore(CalculateScore(so),isMaster, true);
									break;
							default:
									gameControl.AddScore (CalculateScore(so), isMaster, true);
									break;
						}
				}
				DestroyLastHit ();
				clamp.OnClamp (false);
				hitSth = false;
				if (!isForward) {
					// Negating both ends mirrors the swing, so -60 to 60 becomes 60 to -60.
					tRotate.from *= -1;
					tRotate.to *= -1;
					tRotate.ResetToBeginning ();
					tRotate.enabled = true;
				
					playerAnim.enabled = false;
					playerAnim.GetComponent<UISprite> ().spriteName = player.avatar == 0 ? "easy1" : "feasy1";
					playerAnim.GetComponent<UISprite> ().MakePixelPerfect ();
				}
		} else {
			if (isForward) {
				// The return speed also counts randomSpeedAddition and skillSpeedAdditon, which
				// the extension ignores.
				UITweener.current.duration = ropeMaxLength /  (baseSpeed * (1 + player.speedAddition + player.randomSpeedAddition + player.skillSpeedAdditon) );
				UITweener.current.PlayReverse ();
			} else {
				(UITweener.current as TweenHeight).value = ropeMinLength; 
				tRotate.from *= -1;
				tRotate.to *= -1;
				tRotate.ResetToBeginning ();
				tRotate.enabled = true;
			
			
				playerAnim.enabled = false;
				playerAnim.GetComponent<UISprite> ().spriteName = player.avatar == 0 ? "easy1" : "feasy1";
				playerAnim.GetComponent<UISprite> ().MakePixelPerfect ();
		}
	}
	}

	public void OnHitSth(GameObject obj)
	{
		lastHit = obj;
		hitSth = true;
	}

	public void OnHitBoomb()
	{
		// The flag without an object still makes the finish handler release the clamp, but it
		// scores nothing.
		lastHit = null;
		hitSth = true;
	}

	void DestroyLastHit()
	{
		if (lastHit == null)
			return;
		PlayerData.instance.OnDestroyObj (lastHit.GetComponent<SimpleObject> ());
		Destroy (lastHit);
	}
	
	public void Pause(bool pause)
	{
		if (pause) {
			shouldEnableRotate = tRotate.enabled;
			shouldEnableHeight = tHeight.enabled;
			tRotate.enabled = false;
			tHeight.enabled = false;
		} else {
			tRotate.enabled = shouldEnableRotate;
			tHeight.enabled = shouldEnableHeight;
			// Cleared after restoring, so a second unpause leaves both tweens off.
			shouldEnableRotate = false;
			shouldEnableHeight = false;
		}
	}

	public void Freeze()
	{
		scoreTips.Tips ("眩晕");
	}

	public void Strength()
	{
		MediaPlayer.Instace.PlaySound((player.avatar ==0? string.Empty : "f") + "angry");
		scoreTips.Tips ("增强力量");
	}

	void Update () {
		// The clamp hangs below the pivot at the rope's current length.
		this.clamp.transform.localPosition = new Vector3 (0, -tHeight.value, 0);
	}
}
