/*
 * Keeps one AnalyticsManager object alive across scene loads and, when it wakes, attaches and
 * initializes a GAManager on the same GameObject, so callers reach analytics through
 * GetInstance().m_GAManager.
 */
using UnityEngine;

/// <summary>
/// 外的ツールとの橋渡しマネージャー例：GAなど
/// </summary>
public class AnalyticsManager : MonoBehaviour
{

    public bool					Session;
    public GAManager			m_GAManager;

    private static AnalyticsManager s_Instance = null;


    #region 初期化系

    /// <summary>シングルトンインスタンスを取得</summary>
    /// <returns>シングルトンインスタンス</returns>
    public static AnalyticsManager GetInstance()
    {
        if( s_Instance == null )
        {
            // Unity runs Awake inside AddComponent, so the GAManager exists once GetInstance
            // returns.
            GameObject go = new GameObject("AnalyticsManager");
            s_Instance = go.AddComponent<AnalyticsManager>();
        }
        return s_Instance;
    }

    /// <summary>初期化時処理</summary>
    public void Awake()
    {
        DontDestroyOnLoad( this );

        m_GAManager = gameObject.AddComponent<GAManager>();
        m_GAManager.Initialize();
    }
    #endregion
}
