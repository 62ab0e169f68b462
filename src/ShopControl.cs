/*
 * Runs a shop screen. Item and top-up buttons store a pending choice in prop_no, and the buy
 * button acts on that choice. Results are written to PlayerPrefs, then copied back into
 * PlayerData.instance and the coin and money labels by onPropEvent. Item purchases spend the Money
 * balance at once. Top-up choices call MMBillingAndroid.Instance.Pay and wait for PaySuccess or
 * PayFail to be called. Prompt text is cleared 1.5 seconds later by HidePrompt_label, and the tab
 * buttons only swap sprites.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class ShopControl : MonoBehaviour {

	public GameObject buy_button;
	public UILabel title_Label;
	public UILabel describe_Label;
	public UILabel promp_Label;
	/// <summary>
	/// Pending choice code: 1001 to 1006 are item packs, 2000 to 2006 are top-ups, and 666 is set
	/// after a failed item purchase. It starts at 0, so pressing buy before any choice matches no
	/// case and does nothing.
	/// </summary>
	int prop_no;

	public GameObject panel;
	public GameObject backbutton;

	public UIScrollView scrollView_cz;
	public UIScrollView scrollView_dj;
	/// <summary>
	/// Amount passed to Scroll on both scroll views; the left button uses it negated and the right
	/// button uses it as is.
	/// </summary>
	public float delta;
	public GameObject left_button;
	public GameObject right_button;

	public GameObject[] chongZhiButtons;
	int chongzhiIndex;

	public GameObject[] daojuButtons;
	int daojuIndex;

	public UILabel coin;
	public UILabel money;
	public GameObject[] tab_buttons;
	/// <summary>
	/// Index 1 is the sprite for the selected tab and index 0 is the sprite for every other tab.
	/// </summary>
	string[] buttonSpriteNames = {"4","3"};
	int currentIndex;

	public UITweener Panel_chongzhi;
	public UITweener Panel_daoju;

	/// <summary>
	/// Labels start from PlayerData.instance. All four control buttons share OnClickButton, which
	/// tells them apart by reference.
	/// </summary>
	void Start () {
		coin.text = PlayerData.instance.coin.ToString ();
		money.text = PlayerData.instance.money.ToString ();
		UIEventListener.Get (backbutton).onClick = OnClickButton;
		UIEventListener.Get (left_button).onClick = OnClickButton;
		UIEventListener.Get (right_button).onClick = OnClickButton;
		UIEventListener.Get (buy_button).onClick = OnClickButton;
		foreach(GameObject go in tab_buttons)
		{
			UIEventListener.Get (go).onClick = OnClickTabButton;
		}

		foreach (GameObject go in chongZhiButtons) {
			UIEventListener.Get(go).onClick = onClickChongZhiButton; 
		}

		foreach (GameObject go in daojuButtons) {
			UIEventListener.Get(go).onClick = onClickdaojuButton;
		}

	}
	/// <summary>
	/// Each button is tested in its own if, so one handler serves back, scrolling and buy.
	/// </summary>
	void OnClickButton(GameObject go){
		if (go == backbutton) {
			Global.panelLoading.SetActive(true);
			StartCoroutine(LoadingCoroutine());
		}
		if(go == left_button){
			scrollView_dj.Scroll(-delta);
			scrollView_cz.Scroll(-delta);
		}
		if(go == right_button){
			scrollView_dj.Scroll(delta);
			scrollView_cz.Scroll(delta);
		}
		if(go == buy_button){
				// Acts on whatever choice was stored last; prop_no is not cleared after a
				// purchase, so pressing buy again repeats the same action.
				switch(prop_no){
				case 1001:
					// Example: with money 60 and prop_no 1002, the case needs at least 50, writes
					// Money 10 and adds 6 to Prop.
					if(PlayerData.instance.money >= 10){
						// The new values are computed from PlayerData.instance but written only to
						// PlayerPrefs. The onPropEvent call that follows is what brings PlayerData
						// and the labels up to date; without it, a second purchase would read the
						// old balance.
						PlayerPrefs.SetInt("Prop",PlayerData.instance.prop+1);
						PlayerPrefs.SetInt("Money",PlayerData.instance.money -10);
						Loom.QueueOnMainThread(()=>{
							promp_Label.text = "购买成功";
							Invoke("HidePrompt_label",1.5f);
						});
						
						onPropEvent();
					}else{
						Loom.QueueOnMainThread(()=>{
							title_Label.text = "点券不足,是否充值?";
							promp_Label.text = "购买失败";
							describe_Label.text = string.Empty;
							Invoke("HidePrompt_label",1.5f);
							// Set inside the queued callback, so the next buy press takes case 666
							// instead of retrying the item.
							prop_no = 666;
						});
					}
					break;
				case 1002:
					if(PlayerData.instance.money >= 50){
						PlayerPrefs.SetInt("Prop",PlayerData.instance.prop+6);
						PlayerPrefs.SetInt("Money",PlayerData.instance.money -50);
						Loom.QueueOnMainThread(()=>{
							promp_Label.text = "购买成功";
							Invoke("HidePrompt_label",1.5f);
						});
						
						onPropEvent();
					}else{
						Loom.QueueOnMainThread(()=>{
							title_Label.text = "点券不足,是否充值?";
							promp_Label.text = "购买失败";
							describe_Label.text = string.Empty;
							Invoke("HidePrompt_label",1.5f);
							prop_no = 666;
						});
					}
					break;
				case 1003:
					if(PlayerData.instance.money >= 100){
						PlayerPrefs.SetInt("Prop",PlayerData.instance.prop+13);
						PlayerPrefs.SetInt("Money",PlayerData.instance.money -100);
						Loom.QueueOnMainThread(()=>{
							promp_Label.text = "购买成功";
							Invoke("HidePrompt_label",1.5f);
						});
						
						onPropEvent();
					}else{
						Loom.QueueOnMainThread(()=>{
							title_Label.text = "点券不足,是否充值?";
							promp_Label.text = "购买失败";
							describe_Label.text = string.Empty;
							Invoke("HidePrompt_label",1.5f);
							prop_no = 666;
						});
					}
					break;
				case 1004:
					if(PlayerData.instance.money >= 200){
						PlayerPrefs.SetInt("Prop",PlayerData.instance.prop+28);
						PlayerPrefs.SetInt("Money",PlayerData.instance.money -200);
						Loom.QueueOnMainThread(()=>{
							promp_Label.text = "购买成功";
							Invoke("HidePrompt_label",1.5f);
						});
						
						onPropEvent();
					}else{
						Loom.QueueOnMainThread(()=>{
							title_Label.text = "点券不足,是否充值?";
							promp_Label.text = "购买失败";
							describe_Label.text = string.Empty;
							Invoke("HidePrompt_label",1.5f);
							prop_no = 666;
						});
					}
					break;
				case 1005:
					if(PlayerData.instance.money >= 1000){
						PlayerPrefs.SetInt("Prop",PlayerData.instance.prop+150);
						PlayerPrefs.SetInt("Money",PlayerData.instance.money -1000);
						Loom.QueueOnMainThread(()=>{
							promp_Label.text = "购买成功";
							Invoke("HidePrompt_label",1.5f);
						});
						
						onPropEvent();
					}else{
						Loom.QueueOnMainThread(()=>{
							title_Label.text = "点券不足,是否充值?";
							promp_Label.text = "购买失败";
							describe_Label.text = string.Empty;
							Invoke("HidePrompt_label",1.5f);
							prop_no = 666;
						});
					}
					break;
				case 1006:
					if(PlayerData.instance.money >= 2000){
						PlayerPrefs.SetInt("Prop",PlayerData.instance.prop+320);
						PlayerPrefs.SetInt("Money",PlayerData.instance.money -2000);
						Loom.QueueOnMainThread(()=>{
							promp_Label.text = "购买成功";
							Invoke("HidePrompt_label",1.5f);
						});
						
						onPropEvent();
					}else{
						Loom.QueueOnMainThread(()=>{
							title_Label.text = "点券不足,是否充值?";
							promp_Label.text = "购买失败";
							describe_Label.text = string.Empty;
							Invoke("HidePrompt_label",1.5f);
							prop_no = 666;
						});
					}
					break;
				// Hides panel, plays both panel tweens in reverse and marks the first tab as
				// selected, which matches what OnClickTabButton would do for index 0.
				case 666:
					panel.SetActive(false);
					Panel_chongzhi.PlayReverse();
					Panel_daoju.PlayReverse();
					tab_buttons[0].GetComponent<UISprite>().spriteName = buttonSpriteNames[1];
					tab_buttons[1].GetComponent<UISprite>().spriteName = buttonSpriteNames[0];
					break;
				// Only starts the payment with an index 0 to 6. prop_no keeps its value so
				// PaySuccess can pick the amount to credit.
				case 2000:
					MMBillingAndroid.Instance.Pay(0);
					break;
					
				case 2001:
						MMBillingAndroid.Instance.Pay(1);
					break;
					
				case 2002:
					MMBillingAndroid.Instance.Pay(2);
					break;
					
				case 2003:
					MMBillingAndroid.Instance.Pay(3);
					break;
					
				case 2004:
					MMBillingAndroid.Instance.Pay(4);
					break;
					
				case 2005:
					MMBillingAndroid.Instance.Pay(5);
					break;
					
				case 2006:
					MMBillingAndroid.Instance.Pay(6);
					break;
				}

		}
	}
	/// <summary>
	/// Credits Money based on the prop_no still stored from the choice; for example, 2003 adds 50.
	/// Any other prop_no credits nothing, yet the success prompt is still shown and onPropEvent
	/// still runs.
	/// </summary>
	public void PaySuccess(){
		switch(prop_no){
		case 2000:
			PlayerPrefs.SetInt("Money",PlayerData.instance.money + 1);
			break;
			
		case 2001:
			PlayerPrefs.SetInt("Money",PlayerData.instance.money + 10);
			break;
			
		case 2002:
			PlayerPrefs.SetInt("Money",PlayerData.instance.money + 20);
			break;
			
		case 2003:
			PlayerPrefs.SetInt("Money",PlayerData.instance.money + 50);
			break;
			
		case 2004:
			PlayerPrefs.SetInt("Money",PlayerData.instance.money + 100);
			break;
			
		case 2005:
			PlayerPrefs.SetInt("Money",PlayerData.instance.money + 200);
			break;
			
		case 2006:
			PlayerPrefs.SetInt("Money",PlayerData.instance.money + 300);
			break;
		}
		Loom.QueueOnMainThread(()=>{
			title_Label.text = string.Empty;
			promp_Label.text = "购买成功";
			Invoke("HidePrompt_label",1.5f);
		});
		
		onPropEvent();
	}
	
	/// <summary>
	/// Changes no balance; it only shows the prompt and clears the title.
	/// </summary>
	public void PayFail(){
		Loom.QueueOnMainThread(()=>{
			title_Label.text = string.Empty;
			promp_Label.text = "购买失败";
			Invoke("HidePrompt_label",1.5f);
		});
	}
	/// <summary>
	/// Loads the scene named "test_chapters" asynchronously; this runs after the back button shows
	/// Global.panelLoading.
	/// </summary>
	IEnumerator LoadingCoroutine(){
		yield return Application.LoadLevelAsync("test_chapters");
	}
	/// <summary>
	/// If go is not one of tab_buttons, currentIndex keeps its previous value, and the sprites are
	/// reset to that tab.
	/// </summary>
	void OnClickTabButton(GameObject go){
		for(int i = 0;i < tab_buttons.Length;i++)
		{
			if(go == tab_buttons[i])
			{
				currentIndex = i;
				break;
			}
		}
		for(int i = 0; i < tab_buttons.Length;i++){
			if(i == currentIndex)
			{
				tab_buttons[i].GetComponent<UISprite>().spriteName = buttonSpriteNames[1];
			}else{
				tab_buttons[i].GetComponent<UISprite>().spriteName = buttonSpriteNames[0];
			}
		}
	}
	/// <summary>
	/// The button's position in chongZhiButtons maps to a top-up code: index i gives 2000 + i, for
	/// indices 0 to 6.
	/// </summary>
	void onClickChongZhiButton(GameObject go){
		title_Label.text = "确认充值?";
		for (int i = 0; i < chongZhiButtons.Length; i++) {
			if (go == chongZhiButtons[i])
			{
				chongzhiIndex = i;
				break;
			}
		}
		// Each pass sets the same label and code from chongzhiIndex. An index above 6 leaves both
		// unchanged but still sets the title.
		for (int i = 0; i < chongZhiButtons.Length; i++) {
			switch(chongzhiIndex){
			case 0:
				describe_Label.text = "1点券";
				prop_no = 2000;
				break;
				
			case 1:
				describe_Label.text = "10点券";
				prop_no = 2001;
				break;
				
			case 2:
				describe_Label.text = "20点券";
				prop_no = 2002;
				break;
				
			case 3:
				describe_Label.text = "50点券";
				prop_no = 2003;
				break;
				
			case 4:
				describe_Label.text = "100点券";
				prop_no = 2004;
				break;
				
			case 5:
				describe_Label.text = "200点券";
				prop_no = 2005;
				break;
				
			case 6:
				describe_Label.text = "300点券";
				prop_no = 2006;
				break;
			}
		}
	}

	/// <summary>
	/// The button's position in daojuButtons maps to an item code: index i gives 1001 + i, for
	/// indices 0 to 5.
	/// </summary>
	void onClickdaojuButton(GameObject go){
		title_Label.text = "确认购买?";
		for (int i = 0; i < daojuButtons.Length; i++) {
			if(go == daojuButtons[i])
			{
				daojuIndex = i;
				break;
			}
		}
		for (int i = 0; i < daojuButtons.Length; i++) {
			switch(daojuIndex){
			case 0:
				describe_Label.text = "一个奇异果实";
				prop_no = 1001;
				break;
				
			case 1:
				describe_Label.text = "满手的奇异果实";
				prop_no = 1002;
				break;
				
			case 2:
				describe_Label.text = "一小袋奇异果实";
				prop_no = 1003;
				break;
				
			case 3:
				describe_Label.text = "满袋的奇异果实";
				prop_no = 1004;
				break;
				
			case 4:
				describe_Label.text = "半箱奇异果实";
				prop_no = 1005;
				break;
				
			case 5:
				describe_Label.text = "整箱奇异果实";
				prop_no = 1006;
				break;
			}
		}
	}
	/// <summary>
	/// Reloads all three values, each defaulting to 0 when the key is missing. Only the coin and
	/// money labels are refreshed; Coin is never written in this class.
	/// </summary>
	void onPropEvent(){
		PlayerData.instance.coin = PlayerPrefs.GetInt("Coin",0);
		PlayerData.instance.money = PlayerPrefs.GetInt("Money",0);
		PlayerData.instance.prop = PlayerPrefs.GetInt("Prop",0);
		Loom.QueueOnMainThread (() => {
			coin.text = PlayerData.instance.coin.ToString();
			money.text = PlayerData.instance.money.ToString();
		});
	}
	/// <summary>
	/// Called by name through Invoke, so renaming this method makes those calls do nothing.
	/// </summary>
	void HidePrompt_label(){
		promp_Label.text = string.Empty;
	}
}
