/*
 * Gives device information and ad timing through a single lazily created instance. On iPhone the
 * version comes from native code, and elsewhere it comes from Unity.
 */
using UnityEngine;
using System;

/// <summary>
/// 端末まわりの窓口。iPhone の時だけネイティブに聞く
/// </summary>
public class NativePlugin
{
	// 広告をタップしてもらった後、次の広告まで空ける秒数（AdsManager の広告間隔と同じ60秒）
	private const int ADS_REFRASH_TIME_SEC = 60;

	private static NativePlugin s_Instance;

	public static NativePlugin GetInstance()
	{
		if( s_Instance == null )
		{
			s_Instance = new NativePlugin();
		}
		return s_Instance;
	}

	/// <summary>
	/// アプリのバージョン "major.minor.micro"
	/// </summary>
	public string GetVersionName()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			return IOSBinding.GetBundleVersionName();
		}
		return Application.version;
	}

	/// <summary>
	/// 次に広告を出してよい時間を Global に記録する。
	/// AdsManager.AdsSpaceOverTimeCheck と同じくサーバーとの時差を引いた時間で持つ
	/// </summary>
	public static void AdsRefrashTime()
	{
		// The stored value is the server-adjusted current time plus 60 seconds.
		DateTime now = TimeManager.GetInstance().m_Time - MyMobileBackEnd.GetServerTimelag();
		Global.GetInstance().m_AdsSpaceTime = now.AddSeconds( ADS_REFRASH_TIME_SEC );
	}
}
