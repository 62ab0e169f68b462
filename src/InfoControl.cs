/*
 * Profile panel that shows the player's stats from PlayerData and sends password and avatar
 * changes to the server through SocketConnection. It updates the view when replies arrive on
 * PlayerData's passwordEvent and getuserinfoEvent. An avatar change takes two round trips. Command
 * 3 with "0#name#avatar" asks for the change, and a success reply makes OnUpdataUserInfoEvent send
 * command 3 with "1" to reload the user info, whose reply carries the new avatar. Handlers
 * subscribed in Start are removed in OnDestroy.
 */
using UnityEngine;

public class InfoControl : MonoBehaviour
{
	public UILabel	labelCoin;
	public UILabel	labelMoney;
	public UILabel	labelName;
    public UILabel  labelLv;
    public UILabel  win_label;
    public UILabel  rate_label;
	
	public GameObject	changeheadbutton;
	public UISprite	spriteUser;
	public UISprite spriteRenwu;
	
	public GameObject	changePasswordbutton;
	public UIInput	oldpassword;
	public UIInput	newpassword;
	public UIInput	newpassword2;
	public UILabel promp_Label3;
	
	public GameObject panel;
	
	void Start()
	{
        labelCoin.text = PlayerData.instance.coin.ToString();
		labelMoney.text = PlayerData.instance.money.ToString();
        labelLv.text = PlayerData.instance.level.ToString();
        labelName.text = PlayerData.instance.nickname;
        win_label.text = PlayerData.instance.winCount.ToString();
        rate_label.text = PlayerData.instance.winPercent.ToString() + "%";
		
		// Any avatar other than 0 shows the second sprite pair.
		spriteUser.spriteName = PlayerData.instance.avatar==0?"head1":"head2";
		spriteRenwu.spriteName = PlayerData.instance.avatar==0?"renwu":"renwu2";
		
		PlayerData.instance.passwordEvent += OnPassWordEvent;
		PlayerData.instance.getuserinfoEvent += OnUpdataUserInfoEvent;
		
		UIEventListener.Get (changePasswordbutton).onClick = OnClickButton;
		UIEventListener.Get (changeheadbutton).onClick = OnClickButton;
	}
	
	private void OnClickButton(GameObject go)
	{
		
		if(go == changePasswordbutton)
		{
			// Both old and new passwords must be non-blank after trimming; blank fields show
			// prompt index 1.
			if(oldpassword.value.Trim() != string.Empty && newpassword.value.Trim() != string.Empty)
			{
				// The confirmation is compared untrimmed. A mismatch shows prompt index 0;
				// otherwise command 15 sends "1#", the MD5 hash of the new password, "#" and the
				// hash of the old one.
				if(newpassword.value != newpassword2.value)
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        promp_Label3.text = Constants.chapterControl_promp_Label3[0];
                        Invoke("HidePrompt_label", 1.5f);
                    });
				}
				else
				{
					//发送数据
					SocketConnection.instance.SendData(15,"1#"+SocketConnection.GetMd5Hash(newpassword.value)+"#"+SocketConnection.GetMd5Hash(oldpassword.value));
				}
			}
			else
			{
                Loom.QueueOnMainThread(() =>
                {
                    promp_Label3.text = Constants.chapterControl_promp_Label3[1];
                    Invoke("HidePrompt_label", 1.5f);
                });
			}
		}
		
		if(go == changeheadbutton)
		{
			// Requests the opposite avatar; with any value other than 0 or 1, nothing is sent.
			if(PlayerData.instance.avatar == 1)
			{
				SocketConnection.instance.SendData(3,"0#"+PlayerData.instance.nickname+"#0");
			}
			else if(PlayerData.instance.avatar == 0)
			{
				SocketConnection.instance.SendData(3,"0#"+PlayerData.instance.nickname+"#1");
			}
		}
	}
	
	void OnPassWordEvent(string[] data)
	{
		// data[2] is the result code: 0 shows prompt 2, 1 shows prompt 3, and any other code is
		// ignored.
		switch(int.Parse (data[2]))
		{
		case 0:
			Debug.Log("Change PassWord Success");
                Loom.QueueOnMainThread(() =>
                {
                    promp_Label3.text = Constants.chapterControl_promp_Label3[2];
                    Invoke("HidePrompt_label", 1.5f);
                });
			break;
		case 1:
			Debug.Log("Change PassWord Unsuccess");
                Loom.QueueOnMainThread(() =>
                {
                    promp_Label3.text = Constants.chapterControl_promp_Label3[3];
                    Invoke("HidePrompt_label", 1.5f);
                });
			break;
		}
	}
	
	void OnUpdataUserInfoEvent(string[] data)
	{
		// data[1] gives the reply kind. 0 answers the avatar change, and 1 answers the info
		// reload, whose avatar sits at data[7].
		if(int.Parse (data[1]) == 0)
		{
			switch(int.Parse (data[2]))
			{
			case 0:
				Debug.Log("Change Head Portrait Success");
			    SocketConnection.instance.SendData(3,"1");
				break;
			case 1:
				Debug.Log("Change Head Portrait Unsuccess");
				break;
			}
		}
		else if(int.Parse (data[1]) == 1)
		{
			switch(int.Parse (data[2]))
			{
			case 0:
				Debug.Log ("Updata UserInfo Success");
				PlayerData.instance.avatar = int.Parse(data[7]);
				if(PlayerData.instance.avatar == 0)
				{
					spriteUser.spriteName = "head1";
					spriteRenwu.spriteName = "renwu";
				}
				else if(PlayerData.instance.avatar == 1)
				{
					spriteUser.spriteName = "head2";
					spriteRenwu.spriteName = "renwu2";
				}
				break;
			case 1:
				Debug.Log ("Updata UserInfo Unsuccess");
				break;
			}
		}
	}
    /// <summary>
    /// Clears the prompt and hides the panel 1.5 s after a prompt is shown.
    /// </summary>
    private void HidePrompt_label()
	{
        promp_Label3.text = string.Empty;
		panel.SetActive(false);
	}
	
    void OnDestroy()
    {
        PlayerData.instance.getuserinfoEvent -= OnUpdataUserInfoEvent;
        PlayerData.instance.passwordEvent -= OnPassWordEvent;
	}
}
