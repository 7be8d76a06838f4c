/*
 * Loads and controls one bottom banner and one interstitial through the Google Mobile Ads Unity
 * plugin, and answers an ads manager through the AdsInterface methods. Awake stores the instance
 * in s_Instace, requests the banner and hides it, then requests the interstitial. Plugin callbacks
 * append to evetext and set the flags that the query methods read. A caller checks
 * isShowAdsInterstitial, calls ShowAdsInterstitial, polls isEndShow until the ad closes, reads
 * isSuccessInterSticial, then calls RefreshAdsInterSticial to load the next one.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

//--------------------------------------------------------------------------------
//! @brief	追加のアドマネージャークラステンプレート
//--------------------------------------------------------------------------------
public class AdMobRequestManager : MonoBehaviour,ADS_MY.AdsInterface
{
	#region 変数定義

	//! シングルトン管理用
	public static AdMobRequestManager s_Instace = null;

	//! 広告用変数宣言
	private BannerView		m_bannerView	= null;		//!< Admobでのバナー
	private InterstitialAd	m_interstitial	= null;		//!< Admobでのインタースティシャル
	
	/// <summary>
	/// Only BannerSetSuccessEvent changes this, when the banner's OnAdLeavingApplication fires;
	/// RequestBanner does not reset it.
	/// </summary>
	private eADMOB_RESULT 	m_Banner_Result = eADMOB_RESULT.eResult_Wait;			//!< バナーのロード状況
	/// <summary>
	/// Set to Success by SetSuccessEvent when the interstitial's OnAdLeavingApplication fires, and
	/// set back to Wait at the start of each RequestInterstitial.
	/// </summary>
	private eADMOB_RESULT 	m_Interstitial_Result = eADMOB_RESULT.eResult_Wait;		//!< Sticialのロード状況
	
	//! 状況結果
	public enum eADMOB_RESULT{
		eResult_Wait,		//!< 待ち状態
		eResult_Success,	//!< 成功
	}

	/// <summary>
	/// False from ShowAdsInterstitial until HandleAdClosed sets it true; isEndShow reports it.
	/// </summary>
	private bool	_isAdsPrintEnd = false;
	private bool	isAdsPrintEnd
	{
		set { _isAdsPrintEnd = value; }
		get { return _isAdsPrintEnd; }
	}

	/// <summary>
	/// Set by HandleAdLoadedBanner and not cleared when the banner is requested again.
	/// </summary>
	private bool	m_isAdsUnderBannerLoaded = false;
	
	/// <summary>
	/// Every ad callback appends a tag and a comma here, so it grows for as long as the object
	/// lives.
	/// </summary>
	string evetext = string.Empty;

	#endregion

	#region public関数


	//! 初期化
	private void Awake()
	{
		// 管理用クラスを登録
		s_Instace = this;
		// 広告リクエストを行う
		RequestBanner();
		// The banner starts hidden, and UnderAdsBannerVisible(true) shows it.
		m_bannerView.Hide();

		RequestInterstitial();
	}

	//! インタースティシャルのリフレッシュ
	private void RefrashInterstitial()
	{
		// インタースティシャルを（再）取得する
		RequestInterstitial();
	}

	//! Admobリクエスト（バナー）処理
	private void RequestBanner()
	{
		string androidAdsUnitKey = "YOUR_ADMOB_BANNER_UNIT_ID";

		//Banner
		if (m_bannerView != null)
		{
			// A repeat request disposes of the old banner before replacing it.
			m_bannerView.Destroy();
			m_bannerView = null;
		}
		// バナーを生成
		this.m_bannerView = new BannerView( androidAdsUnitKey, AdSize.Banner, AdPosition.Bottom);

		// Handlers are attached before LoadAd so they are in place when the load finishes or
		// fails.
		m_bannerView.OnAdLeavingApplication += this.BannerSetSuccessEvent;
		m_bannerView.OnAdLoaded += this.HandleAdLoadedBanner;
		m_bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoadBanner;

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();

		// Load the banner with the request.
		m_bannerView.LoadAd(request);
	}

	//! Admobリクエスト（インタースティシャル）処理
	private void RequestInterstitial()
	{
		// Cleared first so isSuccessInterSticial reports on the new ad only.
		m_Interstitial_Result = eADMOB_RESULT.eResult_Wait;
		string androidAdsUnitKey = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

		//Interstitial
		if (m_interstitial != null)
		{
			m_interstitial.Destroy();
			m_interstitial = null;
		}
		// インタースティシャルを生成
		this.m_interstitial = new InterstitialAd(androidAdsUnitKey);

		m_interstitial.OnAdLeavingApplication += this.SetSuccessEvent;
		

		// Called when an ad request has successfully loaded.
		this.m_interstitial.OnAdLoaded += this.HandleAdLoaded;
		// Called when an ad request failed to load.
		this.m_interstitial.OnAdFailedToLoad += this.HandleAdFailedToLoad;
		// Called when an ad is shown.
		this.m_interstitial.OnAdOpening += this.HandleAdOpened;
		// Called when the ad is closed.
		this.m_interstitial.OnAdClosed += this.HandleAdClosing;
		// Called when the ad is closed.
		this.m_interstitial.OnAdClosed += this.HandleAdClosed;
		// The request lists test devices and marks the ad as child-directed.
		AdRequest request = new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID_1").AddTestDevice("TEST_DEVICE_ID_2").AddTestDevice("TEST_DEVICE_ID_3").AddTestDevice("TEST_DEVICE_ID_4").AddTestDevice("TEST_DEVICE_ID_5").AddTestDevice("TEST_DEVICE_ID_6").TagForChildDirectedTreatment(true).Build();
		// Load the interstitial with the request.
		this.m_interstitial.LoadAd(request);
	}



	public void SetSuccessEvent( object sender,EventArgs args )
	{
		evetext += "AdSuccess  ,";
		m_Interstitial_Result = eADMOB_RESULT.eResult_Success;
	}
	public void BannerSetSuccessEvent( object sender,EventArgs args )
	{
		evetext += "BannerAdSuccess  ,";
		m_Banner_Result = eADMOB_RESULT.eResult_Success;
	}
	
	//! インタースティシャルの読み込み完了
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		evetext += "AdLoded  ,";
	}
	public void HandleAdLoadedBanner(object sender, EventArgs args)
	{
		evetext += "AdLodedBanner  ,";
		m_isAdsUnderBannerLoaded = true;
	}
	public void HandleAdFailedToLoad(object sender,EventArgs args)
	{
		evetext += "adFailed  ,";
	}
	public void HandleAdFailedToLoadBanner(object sender,EventArgs args)
	{
		evetext += "adFailedBanner " + args.ToString() + "  ,";
	}
	public void HandleAdOpened(object sender,EventArgs args)
	{
		evetext += "adOpend  ,";
	}
	public void HandleAdClosing(object sender,EventArgs args)
	{
		evetext += "adClosing  ,";
	}
	public void HandleAdClosed(object sender,EventArgs args)
	{
		
		// HandleAdClosing is subscribed first to the same OnAdClosed event, so it runs before this
		// handler.
		isAdsPrintEnd = true;
		
		evetext +=  "adCloseddd  ,";
	}
	
	
	//! Adsマネージャー向けの読み込み確認
	public bool isShowAdsInterstitial()
	{
		if (m_interstitial == null)
			return false;


		// False while the load is still pending or after it has failed.
		return m_interstitial.IsLoaded ();
	}
	
	//! Adsマネージャー向けの表示処理
	public void ShowAdsInterstitial()
	{
		if (m_interstitial.IsLoaded())
		{
			// Cleared before Show so isEndShow waits for this showing's close event.
			isAdsPrintEnd = false;
			m_interstitial.Show();
		}
		else {
			Debug.Log ("読み込みはまだ終わってません");
		}

	}

	//! Adsマネージャー向けの終了確認
	public bool isEndShow()
	{
		return isAdsPrintEnd;
	}
	//! Adsマネージャー向けの成功確認
	public bool isSuccessInterSticial()
	{
		return (m_Interstitial_Result==eADMOB_RESULT.eResult_Success);
	}

	//! Adsマネージャー向けの更新
	public void RefreshAdsInterSticial()
	{
		RefrashInterstitial();
	}

	//! Adsマネージャー向けのセンターバナー取得
	public bool isCenterAdsBannerView(){ return false; }

	//! Adsマネージャー向けのセンターバナー表示処理
	public void CenterAdsBannerView(bool isVisible){}

	//! Adsマネージャー向けのセンターバナー問い合わせ
	public bool isSuccessCenterBanner(){ return false; }


	//! Adsマネージャー向けの下バナー取得
	public bool isUnderAdsBannerVisible()
	{
		if( m_bannerView == null )
			return false;

		// Stays true once any banner load has succeeded, as long as the banner object exists.
		return m_isAdsUnderBannerLoaded;
	}
	
	//! Adsマネージャー向けの下バナー表示処理
	public void UnderAdsBannerVisible(bool isVisible)
	{
		// Only toggles visibility and does not reload the banner.
		if (isVisible)
			m_bannerView.Show ();
		else
			m_bannerView.Hide ();
	}
	
	//! Adsマネージャー向けの下バナー問い合わせ
	public bool isSuccessUnderBanner()
	{
		return (m_Banner_Result==eADMOB_RESULT.eResult_Success);
	}
}
#endregion
