/*
 * Wraps the nend interstitial plugin and an optional banner object behind the AdsInterface that
 * AdsManager uses. Start requests an interstitial and subscribes to its load, show and click
 * events. Those handlers set the flags that isShowAdsInterstitial, isEndShow and
 * isSuccessInterSticial report. Show clears the load flag and marks the ad as showing until a
 * click event or a failed show event ends it. Banner calls go through a NendBannerObject, which
 * exists only between SetUpBanner and DeleteBanner.
 */
using UnityEngine;
using System;
using ADS_MY;
using MAIN;


/// <summary>
/// 初期設定
/// 
/// Resources/AD_DATA/Component/から配置行います
/// 座標調整、必要なら拡大縮小か横広げは可能です。
/// 親のサイズにより最大サイズは変更が出来ます
/// </summary>
public class NendAdManager : MonoBehaviour,AdsInterface {
	/// <summary>
	/// Null until SetUpBanner runs; the banner readiness checks use this to report availability.
	/// </summary>
	NendBannerObject m_BannerObject = null;

	bool m_isEndLoad = false;	//! 広告読み込み終了フラグ
	bool m_isSuccess = false;	//! 広告を踏んだか
	bool m_isShown = false;		//!広告表示中フラグ
	bool m_isAdIconClicked = false;//! 情報を踏んだか
	bool m_isCenterBannerVisible = false;
	bool m_isUnderBannerVisible = false;

	string m_ShowResult = string.Empty;

	// Use this for initialization
	void Start () {
		//　【ネイティブ広告初期化】
		{
			NendUnityPlugin.AD.NendAdInterstitial.Instance.Load(
				"YOUR_NEND_API_KEY",
				"YOUR_NEND_SPOT_ID"
			);
			NendUnityPlugin.AD.NendAdInterstitial.Instance.AdLoaded += OnFinishLoadInterstitialAd;
			NendUnityPlugin.AD.NendAdInterstitial.Instance.AdShown += OnShowInterstitialAd;
			NendUnityPlugin.AD.NendAdInterstitial.Instance.AdClicked += OnClickInterstitialAd;
		}
		// These return at once unless SetUpBanner has already created the banner object.
		NendBannerVisible( false );
		NendUnderBannerVisible( false );


		// 広告読み込み終了フラグ
		m_isEndLoad = false;
		// 広告を踏んだか
		m_isSuccess = false;
	}

	void m_AdIcon_AdClicked( object sender, EventArgs e )
	{
		m_isAdIconClicked = true;
	}

	/// <summary>
	/// Clearing the load flag keeps isShowAdsInterstitial false until the next successful load
	/// event.
	/// </summary>
	void Show()
	{
		// 広告読み込み終了フラグ
		m_isEndLoad = false;
		// 広告を踏んだか
		m_isSuccess = false;
		// m_isShown is cleared by a click event (close, body or info), or by a show event that
		// reports the ad did not show; isEndShow then reports it finished.
		m_isShown = true;
		//　【ネイティブ広告表示】
		NendUnityPlugin.AD.NendAdInterstitial.Instance.Show();
	}

	public void SetUpBanner()
	{
		// Parented under this object, so it is destroyed with it; DeleteBanner clears the
		// reference so that the readiness checks report false again.
		m_BannerObject = Singleton<MainResourceManager>.instance.CreateComponent<NendBannerObject>( "Component/NendBannerObject" );
		m_BannerObject.gameObject.transform.parent = this.gameObject.transform;
	}

	public void DeleteBanner()
	{
		if ( m_BannerObject != null )
		{
			GameObject.DestroyObject( m_BannerObject.gameObject );
		}
		m_BannerObject = null;
	}

	private void NendBannerVisible( bool isVis )
	{
		if ( m_BannerObject == null )
		{
			return;
		}
		if ( isVis )
		{
			m_BannerObject.SetBannerVisible( true );
		}
		else
		{
			m_BannerObject.SetBannerVisible( false );
		}
	}

	private void NendUnderBannerVisible(bool isVis)
	{
		if( m_BannerObject == null )
		{
			return;
		}
		if( isVis )
		{
			m_BannerObject.SetUnderBanner( true );
		}
		else
		{
			m_BannerObject.SetUnderBanner( false );
		}
	}

	private bool NendCenterBannerisTouch()
	{
		if( m_BannerObject == null )
		{
			return false;
		}
		return m_BannerObject.m_isCenterBannerClicked;
	}

	private bool NendUnderBannerisTouch()
	{
		if( m_BannerObject == null )
		{
			return false;
		}
		return m_BannerObject.m_isUnderBannerClicked;
	}

	string ONGUI_Text = string.Empty;
	/// <summary>
	/// Ready only after a load event reports SUCCESS, and only until the next Show.
	/// </summary>
	public bool isShowAdsInterstitial()
	{
		return m_isEndLoad;
	}

	public void ShowAdsInterstitial()
	{
		Show();
	}

	/// <summary>
	/// True before any show and again once the show has ended.
	/// </summary>
	public bool isEndShow()
	{
		return !m_isShown;
	}

	public bool isSuccessInterSticial()
	{
		return m_isSuccess;
	}

	public void RefreshAdsInterSticial()
	{
	}

	public bool isCenterAdsBannerView()
	{
		if (m_BannerObject == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Expects the banner object to exist, as isCenterAdsBannerView reports.
	/// </summary>
	public void CenterAdsBannerView( bool isVisible )
	{
		m_BannerObject.SetBannerVisible( isVisible );
	}

	public bool isSuccessCenterBanner()
	{
		// The flag is reset each time the center banner is shown, so this reports a click since
		// that show.
		return m_BannerObject.m_isCenterBannerClicked;
	}

	public bool isUnderAdsBannerVisible()
	{
		if( m_BannerObject == null )
		{
			return false;
		}
		return true;
	}

	public void UnderAdsBannerVisible( bool isVisible )
	{
		m_BannerObject.SetUnderBanner( isVisible );
	}

	public bool isSuccessUnderBanner()
	{
		return m_BannerObject.m_isUnderBannerClicked;
	}


	public bool isReturnFreeFlag()
	{
		return true;
	}

	/// <summary>
	/// 読み込み終了した　or 読み込み途中
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="args"></param>
	public void OnFinishLoadInterstitialAd( System.Object sender, NendUnityPlugin.AD.NendAdInterstitialLoadEventArgs args )
	{
		Debug.Log( "広告のロード完了イベントを受け取りました。" );
		// Any status other than SUCCESS leaves the ad not ready.
		switch( args.StatusCode ) {
		case NendUnityPlugin.Common.NendAdInterstitialStatusCode.SUCCESS:
			m_isEndLoad = true;
			break;
		default:
			//	失敗している場合はエラーログに記録するなどして対応を検討する
			m_isEndLoad = false;
			break;
		}
	}
	/// <summary>
	/// インタースティシャル広告がクリックされたとき
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="args"></param>
	public void OnClickInterstitialAd( System.Object sender, NendUnityPlugin.AD.NendAdInterstitialClickEventArgs args )
	{
		Debug.Log( "広告のクリックイベントを受け取りました。" );
		ONGUI_Text += args.ClickType.ToString();
		// Every handled click type ends the show, but only DOWNLOAD, a click on the ad body,
		// counts as success.
		switch( args.ClickType ) {
		case NendUnityPlugin.Common.NendAdInterstitialClickType.CLOSE:
			//	右上に表示されている閉じるボタンがクリックされた際の処理をここに書く
			m_isShown = false;
			break;
		case NendUnityPlugin.Common.NendAdInterstitialClickType.DOWNLOAD:
			//	広告本体がクリックされた際の処理をここに書く
			m_isShown = false;
			m_isSuccess = true;
			break;
		case NendUnityPlugin.Common.NendAdInterstitialClickType.INFORMATION:
			m_isShown = false;
			//	広告右上にある "i"マークがクリックされた際の処理をここに書く
			break;
		}
	}
	/// <summary>
	/// インタースティシャル広告を表示したとき
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="args"></param>
	public void OnShowInterstitialAd( System.Object sender, NendUnityPlugin.AD.NendAdInterstitialShowEventArgs args )
	{
		Debug.Log( "広告の表示イベントを受け取りました。" );
		m_ShowResult = args.ShowResult.ToString();
		// An ad that did not show sends no click event, so its show ends here.
		if( args.ShowResult != NendUnityPlugin.Common.NendAdInterstitialShowResult.AD_SHOW_SUCCESS )
		{
			m_isShown = false;
		}
		// Only debug text is produced here; the flag was already handled above.
		switch( args.ShowResult ) {
		case NendUnityPlugin.Common.NendAdInterstitialShowResult.AD_SHOW_SUCCESS:
			ONGUI_Text += "広告の表示に成功しました。\n";
			break;
		case NendUnityPlugin.Common.NendAdInterstitialShowResult.AD_SHOW_ALREADY:
			ONGUI_Text += "既に広告が表示されています。\n";
			break;
		case NendUnityPlugin.Common.NendAdInterstitialShowResult.AD_LOAD_INCOMPLETE:
			ONGUI_Text += "抽選リクエストが実行されていない、もしくは実行中です。\n";
			break;
		case NendUnityPlugin.Common.NendAdInterstitialShowResult.AD_REQUEST_INCOMPLETE:
			ONGUI_Text += "抽選リクエストに失敗しています。\n";
			break;
		case NendUnityPlugin.Common.NendAdInterstitialShowResult.AD_DOWNLOAD_INCOMPLETE:
			ONGUI_Text += "広告のダウンロードが完了していません。\n";
			break;
		case NendUnityPlugin.Common.NendAdInterstitialShowResult.AD_CANNOT_DISPLAY:
			ONGUI_Text += "指定されたViewControllerに広告が表示できませんでした。\n";
			break;
		default:
			break;
		}
	}
}
