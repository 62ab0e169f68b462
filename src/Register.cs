/*
 * Drives the login scene: restores saved credentials, opens the server connection and turns button
 * clicks into typed messages for SocketConnection. Server replies arrive on the receive thread
 * through PlayerData events; each handler reads a status from data[1] and queues UI work and
 * follow-up sends on the main thread. A new account is registered, logged in with firstlogin set,
 * and must then set a nickname; a returning login skips that step. Both paths end by sending "3#1"
 * and saving credentials, and the user-info reply fills PlayerData.instance and loads the chapters
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System.Text;

public class Register : MonoBehaviour
{
    public UIInput register_userNameInput;
    public UIInput register_passWordInput;
    public UIInput register_passWord2Input;

    public UIInput nickNameInput;

    public UIInput login_userNameInput;
    public UIInput login_passWordInput;

    public UILabel register_prompt_label;
    public UILabel login_prompt_label;
    public UILabel nickname_prompt_label;

    /// <summary>
    /// Account name and hashed password from the last login click or quick register, written to
    /// PlayerPrefs once the account is ready.
    /// </summary>
    private string userID;
    private string passWord;

    /// <summary>
    /// True only between a successful register and its automatic login, so that login neither saves
    /// credentials nor requests user info before a nickname is chosen.
    /// </summary>
    private bool firstlogin;

    public GameObject quickregisterbutton;
    public GameObject loginbutton;
    public GameObject registerbutton;
    public GameObject quitbutton;
    public GameObject nicknamebutton;

    public GameObject audioPref;

    // Use this for initialization
    void Start()
    {
        if (MediaPlayer.Instace == null)
        {
            Instantiate(audioPref);
        }
        login_userNameInput.value = PlayerPrefs.GetString("UserID", null);
        login_passWordInput.value = PlayerPrefs.GetString("PassWord", null);

        // asyncEvent is shared by every connect attempt on SocketConnection, so this handler runs
        // for each later connect as well.
        SocketConnection.instance.asyncEvent.Completed += OnConnected;

        // Connects only when no socket is connected, so entering the scene again reuses a live
        // connection.
        if (!SocketConnection.instance.isConnection())
        {
            SocketConnection.instance.CreateConnection();
        }
        PlayerData.instance.registEvent += OnRegister;
        PlayerData.instance.quickregisterEvent += OnQuickRegister;
        PlayerData.instance.loginEvent += OnLogin;
        PlayerData.instance.getuserinfoEvent += OnGetUserInfoEvent;

        // All five buttons share one click handler, which compares the clicked object against each
        // button field.
        UIEventListener.Get(quickregisterbutton).onClick = OnClickButton;
        UIEventListener.Get(registerbutton).onClick = OnClickButton;
        UIEventListener.Get(loginbutton).onClick = OnClickButton;
        UIEventListener.Get(quitbutton).onClick = OnClickButton;
        UIEventListener.Get(nicknamebutton).onClick = OnClickButton;
    }

    private void OnConnected(object o, SocketAsyncEventArgs args)
    {

		if (args.SocketError == SocketError.Success) {
		}
    }

    private void OnClickButton(GameObject go)
    {
        if (go == quickregisterbutton)
        {
            // Quick register sends type 18 with no payload, so the wire text is just "18#" plus
            // CRLF; the reply is handled by OnQuickRegister.
            SocketConnection.instance.SendData(18, null);
        }
        if (go == registerbutton)
        {
            // Mismatched passwords only show a prompt; otherwise type 1 is sent as name, MD5 of
            // the password and two fixed fields.
            if (register_passWordInput.value != register_passWord2Input.value)
            {
                Loom.QueueOnMainThread(() =>
                	{
						register_prompt_label.text = Constants.register_prompt_label[0];
						Invoke("HidePrompt_label", 1.5f);
					});
            }
            else
            	SocketConnection.instance.SendData(1, register_userNameInput.value + "#" + SocketConnection.GetMd5Hash(register_passWordInput.value) + "#SuperMan#0");
        }
        if (go == loginbutton)
        {
            // Both fields must be non-empty; the name and the kept password are stored so OnLogin
            // can save them after success.
            if (login_userNameInput.value != string.Empty && login_passWordInput.value != string.Empty)
            {
                userID = login_userNameInput.value;
                // Only the password's hash is kept: the saved one goes as it is, a typed one is hashed.
                passWord = login_passWordInput.value == PlayerPrefs.GetString("PassWord") ? login_passWordInput.value : SocketConnection.GetMd5Hash(login_passWordInput.value);
                // Marks this as a normal login, so OnLogin asks for user info and saves
                // credentials.
                firstlogin = false;
                SocketConnection.instance.SendData(2, login_userNameInput.value + "#" + passWord);
            }
            else
            {
                Loom.QueueOnMainThread(() =>
                {
                    login_prompt_label.text = Constants.login_prompt_label[0];
                    Invoke("HidePrompt_label", 1.5f);
                });
            }
        }
        if (go == quitbutton)
        {
            Application.Quit();
        }
        if (go == nicknamebutton)
        {
            // Only a name with a non-space character is sent; it goes as typed, between a leading
            // "0" and a trailing "0".
            if (nickNameInput.value.Trim() != null && nickNameInput.value.Trim() != string.Empty)
            {
                SocketConnection.instance.SendData(3, "0#" + nickNameInput.value + "#0");
            }
            else
            {
                Loom.QueueOnMainThread(() =>
                {
                    nickname_prompt_label.text = Constants.nickname_prompt_label[0];
                    Invoke("HidePrompt_label", 1.5f);
                });
            }
        }
    }

    /// <summary>
    /// On status 0, data[2] is the new account name and data[3] its plain password; both fill the
    /// register form, and the hash is kept for saving later.
    /// </summary>
    private void OnQuickRegister(string[] data)
    {
        switch (int.Parse(data[1]))
        {
            case 0:
                Debug.Log("QuickRegister Success");
                Loom.QueueOnMainThread(() =>
                {
                    register_userNameInput.value = data[2];
                    register_passWordInput.value = data[3];
                    register_passWord2Input.value = data[3];
                    userID = data[2];
                    passWord = SocketConnection.GetMd5Hash(data[3]);
                });
                break;
            case 1:
                Debug.Log("QuickRegister Success");
                Loom.QueueOnMainThread(() =>
                {
                    register_prompt_label.text = Constants.register_prompt_label[1];
                    Invoke("HidePrompt_label", 1.5f);
                });
                break;
        }
    }

    /// <summary>
    /// Status 0 logs straight in with the typed credentials and sets firstlogin; statuses 1 and 2
    /// pick the third and fourth register prompts.
    /// </summary>
    private void OnRegister(string[] data)
    {
        switch (int.Parse(data[1]))
        {
            case 0:
                Debug.Log("Register Success");
                // Set before the login is queued, so it is already true when OnLogin handles the
                // reply.
                firstlogin = true;
                Loom.QueueOnMainThread(() =>
                {
                    SocketConnection.instance.SendData(2, register_userNameInput.value + "#" + SocketConnection.GetMd5Hash(register_passWordInput.value));
                });
                break;
            case 1:
                Debug.Log("Register Unsuccess");
                Loom.QueueOnMainThread(() =>
                {
                    register_prompt_label.text = Constants.register_prompt_label[2];
                    Invoke("HidePrompt_label", 1.5f);
                });
                break;
            case 2:
                Debug.Log("Register Unsuccess");
                Loom.QueueOnMainThread(() =>
                {
                    register_prompt_label.text = Constants.register_prompt_label[3];
                    Invoke("HidePrompt_label", 1.5f);
                });
                break;
        }
    }

    /// <summary>
    /// Status 0 stores the player id from data[2]; statuses 1 to 3 each show their own login
    /// prompt, and any other status does nothing.
    /// </summary>
    private void OnLogin(string[] data)
    {
        switch (int.Parse(data[1]))
        {
            case 0:
                Debug.Log("Login Success");
                PlayerData.instance.id = int.Parse(data[2]);
                // After a first login nothing more is sent here; the nickname button sends the
                // next request.
                if (!firstlogin)
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        // Type 3 with "1" is the request whose reply OnGetUserInfoEvent turns into
                        // the profile and the scene change.
                        SocketConnection.instance.SendData(3, "1");
                        PlayerPrefs.SetString("UserID", userID);
                        PlayerPrefs.SetString("PassWord", passWord);
                    });
                }
                break;
            case 1:
                Debug.Log("Login Unsuccess");
                Loom.QueueOnMainThread(() =>
                {
                    login_prompt_label.text = Constants.login_prompt_label[1];
                    Invoke("HidePrompt_label", 1.5f);
                });
                break;
            case 2:
                Debug.Log("Login Unsuccess");
                Loom.QueueOnMainThread(() =>
                {
                    login_prompt_label.text = Constants.login_prompt_label[2];
                    Invoke("HidePrompt_label", 1.5f);
                });
                break;
            case 3:
                Debug.Log("Login Unsuccess");
                Loom.QueueOnMainThread(() =>
                {
                    login_prompt_label.text = Constants.login_prompt_label[3];
                    Invoke("HidePrompt_label", 1.5f);
                });
                break;
        }
    }

    /// <summary>
    /// Type-3 replies carry the operation in data[1] (0 nickname change, 1 user info) and its
    /// status in data[2].
    /// </summary>
    private void OnGetUserInfoEvent(string[] data)
    {
        if (int.Parse(data[1]) == 0)
        {
            switch (int.Parse(data[2]))
            {
                case 0:
                    Debug.Log("Change NickName Success");
                    Loom.QueueOnMainThread(() =>
                    {
                        // A changed nickname completes a new account, so it follows the same path
                        // as a normal login: request user info and save credentials.
                        SocketConnection.instance.SendData(3, "1");
                        PlayerPrefs.SetString("UserID", userID);
                        PlayerPrefs.SetString("PassWord", passWord);
                    });
                    break;
                case 1:
                    Debug.Log("Change NickName Unsuccess");
                    Loom.QueueOnMainThread(() =>
                    {
                        nickname_prompt_label.text = Constants.nickname_prompt_label[1];
                        Invoke("HidePrompt_label", 1.5f);
                    });
                    break;
            }
        }
        else if (int.Parse(data[1]) == 1)
        {
            switch (int.Parse(data[2]))
            {
                case 0:
                    Debug.Log("Get UserInfo Success");
                    // Note the field order: data[3] nickname, data[4] level, data[5] money,
                    // data[6] coin, data[7] avatar index. They are set on the receive thread
                    // before the scene change is queued.
                    PlayerData.instance.level = int.Parse(data[4]);
                    PlayerData.instance.coin = int.Parse(data[6]);
                    PlayerData.instance.money = int.Parse(data[5]);
                    PlayerData.instance.nickname = data[3];
                    PlayerData.instance.avatar = int.Parse(data[7]);

                    // The loading panel and the coroutine are Unity calls and must run on the main
                    // thread.
                    Loom.QueueOnMainThread(() =>
                    {
                        Global.panelLoading.SetActive(true);
                        StartCoroutine(LoadingCoroutine());
                    });
                    break;
                case 1:
                    Debug.Log("Get UserInfo Unsuccess");
                    break;
            }
        }
    }

    private IEnumerator LoadingCoroutine()
    {
        yield return Application.LoadLevelAsync("test_chapters");
    }

    /// <summary>
    /// Called by each prompt's Invoke 1.5 seconds later; it clears all three labels, so an earlier
    /// timer can also clear a newer prompt.
    /// </summary>
    void HidePrompt_label()
    {
        login_prompt_label.text = string.Empty;
        register_prompt_label.text = string.Empty;
        nickname_prompt_label.text = string.Empty;
    }

    /// <summary>
    /// Detaches the four PlayerData handlers so replies after this scene unloads do not reach a
    /// destroyed object.
    /// </summary>
    void OnDestroy()
    {
        PlayerData.instance.registEvent -= OnRegister;
        PlayerData.instance.quickregisterEvent -= OnQuickRegister;
        PlayerData.instance.loginEvent -= OnLogin;
        PlayerData.instance.getuserinfoEvent -= OnGetUserInfoEvent;
    }


    void Update()
    {

    }
}
