/*
 * Bridges Unity to Java code on Android through a lazily created singleton. Each method reads the
 * current activity from the UnityPlayer class. It then either calls an instance method on that
 * activity or hands the activity, with the other arguments, to a static method of the Java class
 * held in klass. Methods taking gameObject and runtimeScriptMethod pass those two strings to Java
 * unchanged. No method here returns a value or checks its arguments.
 */
using UnityEngine;
using LitJson;

public class AndroidTool  {
    /// <summary>
    /// Set on the first read of Instance and reused after that; nothing in this class ever clears
    /// it.
    /// </summary>
    private static AndroidTool _instance;

    /// <summary>
    /// Created together with the singleton and kept for its whole lifetime. By contrast, the
    /// UnityPlayer class and activity handles in each method live only inside that call's using
    /// blocks.
    /// </summary>
    private AndroidJavaClass klass = new AndroidJavaClass("com.color.XingJiKuanGong.CustomUnityPlayerActivity");

    public static AndroidTool Instance
    {
        get
        {
            // The first read constructs the object, which also constructs klass, so the lookup of
            // that Java class happens at this moment rather than when the type loads.
            if (_instance == null)
            {
                _instance = new AndroidTool();
            }
            return _instance;

        }
    }

    public void GetProduct(string gameObject, string runtimeScriptMethod)
    {
        // The only method that neither reads nor passes the current activity; the two names go
        // straight to the static getProduct.
        klass.CallStatic("getProduct", new object[] { gameObject, runtimeScriptMethod });
    }

    public void GetPic(string gameObject, string runtimeScriptMethod)
    {
        // The activity is looked up again on every call instead of being cached, and both handles
        // are disposed when the call ends. The methods below repeat this pattern.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("getPic", new object[] { gameObject, runtimeScriptMethod });
            }
        }
    }


    public void IsAutoBrightness(string gameObject, string runtimeScriptMethod)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Here the activity is not the call target but the third argument to a static
                // method on klass, after the two callback names.
                klass.CallStatic("isAutoBrightness", new object[] { gameObject, runtimeScriptMethod, jo });
            }
        }
    }

    public void GetScreenBrightness(string gameObject, string runtimeScriptMethod)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                klass.CallStatic("getScreenBrightness", new object[] { gameObject, runtimeScriptMethod, jo });
            }
        }
    }

    public void SetBrightness(float brightness)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // brightness goes through as a Java float, with no range check on this side.
                jo.Call("setBrightness", new object[] { brightness });
            }
        }
    }
    public void StopAutoBrightness()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Only the activity is passed, with no callback names, so this call reports
                // nothing back through a GameObject.
                klass.CallStatic("stopAutoBrightness", new object[] { jo });
            }
        }
    }
    public void StartAutoBrightness()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The Java method name is startBrightness, not startAutoBrightness; the string
                // must match the Java side's name exactly.
                klass.CallStatic("startBrightness", new object[] { jo });
            }
        }
    }

    public void Vibrate(long milliseconds)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // milliseconds is a long, so the signature built from the argument types looks for
                // a Java long parameter; passing an int would look for a different signature.
                jo.Call("vibrate", new object[] { milliseconds });
            }
        }
    }

    public void CancelVibrate()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The empty argument array selects the Java method that takes no parameters.
                jo.Call("cancelVibrate", new object[] { });
            }
        }
    }



    public void GetIMSI(string gameObject, string runtimeScriptMethod)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("getIMSI", new object[] { gameObject, runtimeScriptMethod });
            }
        }
    }
   
    public void GetNetWorkState(string gameObject, string runtimeScriptMethod)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("getNetWorkState", new object[] { gameObject, runtimeScriptMethod });
            }
        }
    }
    
    public void SetDate(string gameObject, string runtimeScriptMethod,string currentDate)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // currentDate is passed through as plain text, and its format is not checked here.
                jo.Call("setDate", new object[] { gameObject, runtimeScriptMethod, currentDate });
            }
        }
    }

    public void GetLocation(string gameObject, string runtimeScriptMethod)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("getLocation", new object[] { gameObject, runtimeScriptMethod });
            }
        }
    }

    /// <summary>
    /// 进度条
    /// </summary>
    /// <param name="show">是否显示进度窗口</param>
    /// <param name="cancelable">是否是遮挡性进度窗口</param>
    public void SetProgressDialog(bool show,bool cancelable)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Both flags go through as Java booleans, in the order show then cancelable.
                jo.Call("setProgressDialog", new object[] { show, cancelable });
            }
        }
    }

    /// <summary>
    /// 消息提示
    /// </summary>
    /// <param name="toast">显示文本</param>
    public void ShowToast(string toast)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("showToast", new object[] { toast });
            }
        }
    }
}
