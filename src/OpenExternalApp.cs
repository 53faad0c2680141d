using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(Button))]
public class OpenExternalApp : MonoBehaviour
{
    [SerializeField] private Sprite _androidImage;
    [SerializeField] private Sprite _iosImage;
    [Space(10f)]
    [SerializeField] private string _androidUrl = "com.example.calvavan";
    [SerializeField] private string _iosUrl = "calvavan://";
    [SerializeField] private string _iosMarketId = "YOUR_IOS_APP_STORE_ID";

    private void Start()
    {
        GetComponent<Image>().sprite = _androidImage;

        // Wire external button click
        GetComponent<Button>().onClick.AddListener(HandleExternalClick);
    }

    private void HandleExternalClick()
    {
        ModalWindow.Show(Localizer.Localize("[label_check_calvavan]"), OnGotoExternal);
    }

    private void OnGotoExternal()
    {
        HandleAndroid();
    }

    /// <summary>
    /// Walks from UnityPlayer to the current activity and then its PackageManager through JNI,
    /// returning without action if either is null; getLaunchIntentForPackage returns null for a
    /// package that is not installed.
    /// </summary>
    private void HandleAndroid()
    {
        bool failed = false;

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        if (activity == null)
            return;

        AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
        if (packageManager == null)
            return;

        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", _androidUrl);
        }
        catch (Exception)
        {
            failed = true;
        }

        if (failed || launchIntent == null)
        {
            Application.OpenURL("market://details?id=" + _androidUrl);
        }
        else
        {
            activity.Call("startActivity", launchIntent);
        }

        unityPlayer.Dispose();
        activity.Dispose();
        packageManager.Dispose();
        if (launchIntent != null)
            launchIntent.Dispose();
    }
}
