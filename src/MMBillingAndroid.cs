/*
 * Bridges Unity to an Android payment wrapper: Init and Pay fetch the static payWrapperMM object
 * from the Java activity class and call Unity_Init or Unity_Order on it. Payment results return
 * through the two handlers, which log the info and relay PaySuccess or PayFail to target.
 */
using UnityEngine;

public class MMBillingAndroid : MonoBehaviour
{
    public GameObject target;

    static bool mmInited;
    static MMBillingAndroid _instance;

    void Awake()
    {
        // The static flag means only the first Awake in the process initializes. Init runs on the
        // shared Instance, not on this component.
        if (!mmInited)
        {
            ///初始化MM
            mmInited = true;
            Instance.Init();
        }
    }

    public static MMBillingAndroid Instance
    {

        get
        {
            if (_instance == null)
            {

                _instance = new MMBillingAndroid();

            }
            return _instance;
        }

    }


    public void Init()
    {

        // Each call opens and disposes its own Java references.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.color.XingJiKuanGong.CustomUnityPlayerActivity"))
        {
            using (AndroidJavaObject Toast = jc.GetStatic<AndroidJavaObject>("payWrapperMM"))
            {
                Toast.Call("Unity_Init");  // 调用方法Call ，此方法为void 型。对应有不同类型的方法
            }
        }

    }

    public void Pay(int payIndex)
    {

	    using (AndroidJavaClass jc = new AndroidJavaClass("com.color.XingJiKuanGong.CustomUnityPlayerActivity"))
	    {
		    using (AndroidJavaObject Toast = jc.GetStatic<AndroidJavaObject>("payWrapperMM"))
		    {
			    Toast.Call("Unity_Order", payIndex);  // 调用方法Call ，此方法为void 型。对应有不同类型的方法
		    }
	    }

    }

    //支付成功的回调
    void Handler_PaySucceed(string info)
    {
        Debug.Log(info);
        // With DontRequireReceiver, a target without a PaySuccess method raises no error.
        target.SendMessage("PaySuccess", SendMessageOptions.DontRequireReceiver);
    }


    //监听，支付失败的回调
    void Handler_PayFailed(string info)
    {
        Debug.Log(info);
        // Same relay as success, with PayFail.
        target.SendMessage("PayFail", SendMessageOptions.DontRequireReceiver);
    }
}
