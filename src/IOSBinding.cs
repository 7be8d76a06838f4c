/*
 * Returns the bundle version name from native iOS code on iPhone, and an empty string on any other
 * platform.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class IOSBinding
{
    [DllImport ("__Internal")]
    private static extern string _GetBundleVersionName ();

    public static string GetBundleVersionName ()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            return _GetBundleVersionName ();
        } else {
            return string.Empty;
        }
    }
}
