namespace ADS_MY
{
	/// <summary>
	/// 広告ネットワークごとのマネージャーの共通窓口（AdsManager が使う）
	/// </summary>
	public interface AdsInterface
	{
		// インタースティシャル
		bool isShowAdsInterstitial();		// 表示できるか
		void ShowAdsInterstitial();
		bool isEndShow();					// 閉じたか
		bool isSuccessInterSticial();		// タップされたか
		void RefreshAdsInterSticial();		// 次の読み込み

		// センターバナー
		bool isCenterAdsBannerView();
		void CenterAdsBannerView( bool isVisible );
		bool isSuccessCenterBanner();

		// アンダーバナー
		bool isUnderAdsBannerVisible();
		void UnderAdsBannerVisible( bool isVisible );
		bool isSuccessUnderBanner();
	}
}
