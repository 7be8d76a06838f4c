using UnityEngine;
using AudienceNetwork;
using ADS_MY;

public class FaceBookManager : MonoBehaviour, AdsInterface
{

    // Interstitial広告のインスタンス
    InterstitialAd interstitialAd;
	/// <summary>
	/// Set only by the load callback and cleared on show, so isShowAdsInterstitial is true for one
	/// loaded ad at a time.
	/// </summary>
	bool m_isLoaded = false;
	bool m_isSuccess = false;
	bool m_isEnd = false;

	bool m_isReload = false;
	float m_reloadCount = 0.0f;

	string debugstr = string.Empty;

	void Start()
	{
		debugstr += "Start\n";
		LoadInterstitial();
	}

	void Update()
	{
		ReloadCountUp();
	}

	private void ReloadCountUp()
	{
		if ( m_isReload )
		{
			if ( m_reloadCount > 0.0f )
			{
				// Counts frames, not seconds: 30 frames after a reload request a new ad is created
				// and loaded.
				m_reloadCount--;
			}
			else
			{
				m_isReload = false;
				m_reloadCount = 0.0f;
				LoadInterstitial();
			}
		}
	}

	public void LoadInterstitial()
	{
		debugstr += "Load\n";
		// A new InterstitialAd is created each load; the previous instance is disposed first.
		m_isEnd = false;
		if ( interstitialAd != null )
		{
			interstitialAd.Dispose();
		}
		// インスタンスの生成、プレースメントIDの設定
		interstitialAd = new InterstitialAd( "YOUR_PLACEMENT_ID" );

		// 広告ゲームオブジェクトを登録
		interstitialAd.Register( this.gameObject );

		// 広告のロードコールバックの登録
		interstitialAd.InterstitialAdDidLoad = delegate()
		{
			// ロードした時の処理を記述
			m_isLoaded = true;
		};

		// 広告のロード失敗コールバックの登録
		interstitialAd.InterstitialAdDidFailWithError = delegate( string error )
		{
		};

		// 広告の表示コールバックの登録
		interstitialAd.InterstitialAdWillLogImpression = delegate()
		{
		};

		// 広告のクリックコールバックの登録
		interstitialAd.InterstitialAdDidClick = delegate()
		{
			// 広告をクリックした時の処理を記述
			m_isSuccess = true;
		};

		// 広告の閉じるコールバックの登録
		interstitialAd.InterstitialAdDidClose = delegate()
		{
			// 広告の閉じる処理が終了した時
			m_isEnd = true;
		};

		// 広告ロードを実行
		interstitialAd.LoadAd();
	}

	/// <summary>
	/// 再読込み
	/// </summary>
	public void ReloadIniterSticial()
	{
		debugstr += "Reload\n";
		m_isEnd = false;
		m_isReload = true;
		// Clearing m_isEnd before the delay keeps the manager from reading the last close as a new
		// end.
		m_reloadCount = 30.0f;
	}

	/// <summary>
	/// 表示
	/// </summary>
	public void ShowInterstitial()
	{
		debugstr += "Show\n";
		if ( m_isLoaded )
		{
			interstitialAd.Show();
			// A show while not loaded does nothing, so m_isEnd stays false and the caller keeps
			// waiting.
			m_isLoaded = false;
			m_isSuccess = false;
			m_isEnd = false;
		}
	}

	/// <summary>
	/// 成功状態
	/// </summary>
	/// <returns></returns>
	public bool isSuccess()
	{
		return m_isSuccess;
	}

	/// <summary>
	/// 終了状態
	/// </summary>
	/// <returns></returns>
	public bool isEnd()
	{
		return m_isEnd;
	}

	/// <summary>
	/// ロードできているか
	/// </summary>
	/// <returns></returns>
	public bool isLoad()
	{
		return m_isLoaded;
	}

	/// <summary>
	/// リロード中状態　True リロード中　Falsee リロード完了
	/// </summary>
	/// <returns></returns>
	public bool isReloadNow()
	{
		return m_isReload;
	}

	/// <summary>
	/// Earlier instances were disposed at each load, so only the latest is left.
	/// </summary>
	void OnDestroy()
	{
		if ( interstitialAd != null )
		{
			interstitialAd.Dispose();
		}
	}

	public bool isShowAdsInterstitial()
	{
		return m_isLoaded;
	}

	public void ShowAdsInterstitial()
	{
		ShowInterstitial();
	}

	public bool isEndShow()
	{
		return m_isEnd;
	}

	public bool isSuccessInterSticial()
	{
		return m_isSuccess;
	}

	public void RefreshAdsInterSticial()
	{
		ReloadIniterSticial();
	}

	public bool isCenterAdsBannerView()
	{
		return false;
	}

	public void CenterAdsBannerView( bool isVisible )
	{

	}

	public bool isSuccessCenterBanner()
	{
		return false;
	}

	public bool isUnderAdsBannerVisible()
	{
		return false;
	}

	public void UnderAdsBannerVisible( bool isVisible )
	{

	}

	public bool isSuccessUnderBanner()
	{
		return false;
	}
}
