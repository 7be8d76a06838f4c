// The host's part of the scene, as Unity would load it: the scene's root objects are created
// inactive, their serialized references set as the scene sets them, then activated.
using System.Reflection;
using UnityEngine;
using MAIN;

public static class Scene
{
    /// <summary>
    /// Each root object stays inactive while its components are added and their fields are filled
    /// by Set; only then are the three roots activated, main first.
    /// </summary>
    public static MainManager Load()
    {
        GameObject main = new GameObject("MainManager");
        main.SetActive(false);
        MainManager mainManager = main.AddComponent<MainManager>();
        // One child object per camera field; each field gets the Camera added to the child of the
        // same name.
        foreach (string camera in new[] { "m_MainCamera", "m_FillCamera", "m_WallCamera", "m_FrontCamera" })
        {
            GameObject go = new GameObject(camera);
            go.transform.parent = main.transform;
            Set(mainManager, camera, go.AddComponent<Camera>());
        }
        Set(mainManager, "m_MMBE", main.AddComponent<MyMobileBackEnd>());

        GameObject ads = new GameObject("AdsManager");
        ads.SetActive(false);
        AdsManager adsManager = ads.AddComponent<AdsManager>();
        Set(adsManager, "m_MainManager", mainManager);
        Set(adsManager, "m_AdmobManger", ads.AddComponent<AdMobRequestManager>());
        Set(adsManager, "m_FaceBookManager", ads.AddComponent<FaceBookManager>());
        Set(adsManager, "m_NendAdManager", ads.AddComponent<NendAdManager>());

        GameObject iap = new GameObject("IAPManager");
        iap.SetActive(false);
        iap.AddComponent<IAPManager>();

        main.SetActive(true);
        ads.SetActive(true);
        iap.SetActive(true);
        return mainManager;
    }

    static void Set(object target, string field, object value)
    {
        // Looks the field up by name on the target's runtime type, public or not; if no such field
        // is found, GetField returns null and the SetValue call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
