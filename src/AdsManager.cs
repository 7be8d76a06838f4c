/*
 * Rotates interstitial and banner ads across three ad providers that share one interface, and runs
 * a static state machine around each interstitial. A caller checks isAdsPrint and then calls
 * AdsPrint. AdsPrint picks the next ready provider round-robin, shows its ad and stamps its show
 * time. Update then polls that provider until the ad ends, records whether it was tapped, waits
 * through the end states and returns to eAdsFree. An ad may show only with server time, network
 * reachability, no cheat cancel, a loaded provider past its spacing and the global next-allowed
 * time passed. State, result and spacing times are static, so static queries such as isAdsEnd work
 * without the instance.
 */
using UnityEngine;
using System.Collections.Generic;
using DateTime = System.DateTime;
using Debug = UnityEngine.Debug;
using MAIN;
using ADS_MY;

/// <summary>
/// 広告周りクラス
/// </summary>
public class AdsManager : MonoBehaviour
{
	/// <summary>
	/// Update moves through these as Free, StunbyReady, PrintExec, EndWait, then End, or for a
	/// tapped cut-in ad GetCoinAction and GetCoinActionWait before End; End returns to Free. Update
	/// never leaves StunbyReady itself; AdsPrint, isAdsPrint or AdsEndHandling do.
	/// </summary>
	public enum eAdsState
	{
		eAdsFree,		//! 広告が何も起動していない状態
		eAdsStunbyReady,//! 次の広告抽選を行える状態
		eAdsPrintExec,	//! 広告が抽選を行う
		eAdsEndWait,	//! 広告終了後の演出待ち
		eAdsGetCoinAction,	//! 広告終了後のコイン取得処理
		eAdsGetCoinActionWait,	//! 広告終了後のコイン取得終了後の待機時間
		eAdsEnd,		//! 広告終了
	};
	/// <summary>
	/// The order must match the array built in Awake, because these values index m_AdsManagers and
	/// m_AdsSpaceTimeCheck; eMax is the provider count.
	/// </summary>
	private enum eADS_INDEX
	{
		eAdmob,
		eFaceBook,
		eNend,
		eMax,
	}
	public enum ePrintType
	{
		ePrintType_Normal,
		ePrintType_CutIn,
	}
#region ローカル変数
	/// <summary>
	/// Whether the last interstitial was tapped; set when the ad ends and cleared by AdsPrint and
	/// AdsEndHandling.
	/// </summary>
	static bool m_isResult = false;
	static int m_AdR = 0;
	private ADS_MY.AdsInterface[] m_AdsManagers;

	[SerializeField] MainManager		m_MainManager = null;
	[SerializeField] AdMobRequestManager m_AdmobManger = null;
	[SerializeField] FaceBookManager	m_FaceBookManager = null;
	[SerializeField] NendAdManager		m_NendAdManager = null;

	/// <summary>
	/// These lists hold indices into m_AdsManagers in rotation order. The m_ShowAdsIndex fields
	/// below hold a position in the matching list, where -1 means none shown yet, so the first
	/// rotation step lands on position 0.
	/// </summary>
	List<int> m_AdsIndexIntersticial = new List<int>();
	List<int> m_AdsIndexCanterBanner = new List<int>();
	List<int> m_AdsIndexUnderBanner = new List<int>();
	int m_ShowAdsIndexIntersticial = -1;
	int m_ShowAdsIndexCenterBanner = -1;
	int m_ShowAdsIndexUnderBanner = -1;

	static AdsManager m_Instance = null;
	private static eAdsState m_State = eAdsState.eAdsFree;
	private static ePrintType m_PrintType = ePrintType.ePrintType_Normal;
	// 时间
	private float	m_ProductTimer = 0.0f;
	private const float WAIT_TIME = 1.0f;
	private const float COIN_GET_ACTION_COUNT = 100f;
	private float m_ProductCount = 0f;
	
	#region ---デバック用変数
	string m_OnGUItext = string.Empty;
	#endregion

	#region ---チート用
	internal static bool m_isCheatStaticAdsCancel = false;
	#endregion
#endregion

	public static AdsManager GetInstance()
	{
		return m_Instance;
	}
	/// <summary>
	/// 広告テスト表示用
	/// </summary>
	/// <param name="adsmanager"></param>
	private void i_OnGUIAdsTestViewMethoad( ADS_MY.AdsInterface adsmanager )
	{
		GUILayout.Label( "「" + adsmanager.ToString() + "」" );
		GUILayout.Label( "Interstitial Ready : " + adsmanager.isShowAdsInterstitial() );
		if ( GUILayout.Button( "\nInterstitial Viem\n" ) )
		{
			adsmanager.ShowAdsInterstitial();
		}

		GUILayout.Label( "CenterBanner Ready : " + adsmanager.isCenterAdsBannerView() );
		if( GUILayout.Button( "\nCenterBanner Viem\n" ) )
		{
			adsmanager.CenterAdsBannerView( true );
		}
		if( GUILayout.Button( "\nCenterBanner Close\n" ) )
		{
			adsmanager.CenterAdsBannerView( false );
		}
		GUILayout.Label( "UnderBanner Ready : " + adsmanager.isUnderAdsBannerVisible() );
		if( GUILayout.Button( "\nUnderBanner Viem\n" ) )
		{
			adsmanager.UnderAdsBannerVisible( true );
		}
		if( GUILayout.Button( "\nUnderBanner Close\n" ) )
		{
			adsmanager.UnderAdsBannerVisible( false );
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// インスタンスにセットする
		m_Instance = this;

		// The array follows the eADS_INDEX order, so each enum value selects its provider.
		m_AdsManagers = new AdsInterface[] {
			m_AdmobManger,
			m_FaceBookManager,
			m_NendAdManager,
		};

		// One last-shown time per provider, set two years back so the 60-second spacing check
		// passes on the first request.
		for ( int i = 0; i < (int)eADS_INDEX.eMax; i++ )
		{
			m_AdsSpaceTimeCheck.Add( TimeManager.GetInstance().m_Time.AddYears( -2 ) );
		}

		// Debug.Break pauses the player in the editor, so a missing inspector reference shows up
		// at startup.
		for( int i = 0; i < m_AdsManagers.Length; i++ )
		{
			if( m_AdsManagers[i] == null )
			{
				Debug.Log( "広告抜け落ちてません？" );
				Debug.Break();
			}
		}

		if( m_AdsManagers.Length < (int)eADS_INDEX.eMax )
		{
			Debug.Log( "広告の数が足りません" );
			Debug.Break();
		}

		{//! 登録
			m_AdsIndexIntersticial.Add((int)eADS_INDEX.eAdmob);
			m_AdsIndexIntersticial.Add((int)eADS_INDEX.eFaceBook);
			m_AdsIndexIntersticial.Add((int)eADS_INDEX.eNend);
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		switch (m_State) {
		case eAdsState.eAdsFree:
			if (AdsSpaceOverTimeCheck())
			{
				i_ChangeState(eAdsState.eAdsStunbyReady);
			}
			break;
		case eAdsState.eAdsPrintExec:
			AdsExecUpdate();
			break;
		case eAdsState.eAdsEndWait:
			// Counters grow by 62.5 per second of frame time, so they do not depend on frame rate;
			// the 120 threshold in eAdsEnd is 120 / 62.5 = 1.92 seconds.
			m_ProductTimer += Time.deltaTime * 62.5f;
			if( m_ProductTimer >= WAIT_TIME )
			{
				m_ProductTimer = 0;
				//! カットインの場合は特殊な終わり方を行う
				if( m_PrintType == ePrintType.ePrintType_CutIn )
				{
					// Only a tapped cut-in ad runs the coin sequence; every other ending goes
					// straight to eAdsEnd.
					if(m_isResult)
					{
						SetContVisible( true );
						i_ChangeState( eAdsState.eAdsGetCoinAction );
					}
					else
					{
						i_ChangeState( eAdsState.eAdsEnd );
					}
				}
				else
				{
					i_ChangeState( eAdsState.eAdsEnd );
				}
			}
			break;
		case eAdsState.eAdsEnd:
			m_ProductCount += Time.deltaTime * 62.5f;
			if( m_ProductCount >= 120.0f )
			{
				m_ProductCount = 0;
				i_ChangeState( eAdsState.eAdsFree );
			}
			break;
		case eAdsState.eAdsGetCoinAction:
			m_ProductCount += Time.deltaTime * 62.5f;
			// A left mouse button release ends this step early.
			if( m_ProductCount >= COIN_GET_ACTION_COUNT ||
				Input.GetMouseButtonUp( 0 ) )
			{
				m_ProductCount = 0;
				i_ChangeState( eAdsState.eAdsGetCoinActionWait );
			}
			else
			{
				// Progress fraction below 1; at count 55 it is 0.55, which gives "+ 5".
				i_CoinGetAstring( m_ProductCount / COIN_GET_ACTION_COUNT );
			}
			break;
		case eAdsState.eAdsGetCoinActionWait:
			m_ProductCount += Time.deltaTime * 62.5f;
			if( m_ProductCount >= 40 ||
				Input.GetMouseButtonUp( 0 ) )
			{
				m_ProductCount = 0;
				SetContVisible( false );
				i_ChangeState( eAdsState.eAdsEnd );
			}
			break;
		}
	}

	/// <summary>
	/// Minimum gap between two shows of a spaced provider; isAdsSpaceTypeOK applies it to Admob
	/// only.
	/// </summary>
	private const int ADS_SPACE_TIME＿SEC = 60;
	private static int m_RotationNumber = 0;
	private static bool m_isIAdFlag = false;
	#region ■外部取得系関数

	/// <summary>
	/// 広告可能状態か取得
	/// </summary>
	/// <returns></returns>
	public bool isAdsPrint( ePrintType p_type )
	{
		// A failed check pulls a ready state back to eAdsFree, so Update must see the checks pass
		// again before the next ad. The result is true only in eAdsStunbyReady, which Update sets
		// once the checks pass while free.
		if( p_type == ePrintType.ePrintType_Normal )
		{
			if( !AdsSpaceOverTimeCheck() )
			{
				if( m_State == AdsManager.eAdsState.eAdsStunbyReady )
				{
					i_ChangeState( eAdsState.eAdsFree );
				}
				return false;
			}
		}
		else
		{
			if( !AdsSpaceOverTimeCheck() )
			{
				if( m_State == AdsManager.eAdsState.eAdsStunbyReady )
				{
					i_ChangeState( eAdsState.eAdsFree );
				}
				return false;
			}
		}
		return i_NowState( eAdsState.eAdsStunbyReady );
	}

	/// <summary>
	/// 終了しているか
	/// </summary>
	/// <returns></returns>
	public static bool isAdsEnd()
	{
		return i_NowState( eAdsState.eAdsEnd );
	}

	public static bool isResult()
	{
		return m_isResult;
	}
	#endregion

	#region ■外部操作系門数

	/// <summary>
	/// 広告の抽選を行う
	/// </summary>
	public void AdsPrint( ePrintType p_Type = ePrintType.ePrintType_Normal, bool isReturnFree = false )
	{
		// Only the normal type shows an interstitial; a cut-in call stores its type and leaves the
		// state unchanged.
		m_PrintType = p_Type;
		if( m_PrintType == ePrintType.ePrintType_Normal )
		{
			// The state is set before the lottery so that a failed draw can move straight to
			// eAdsEnd, which Update then runs down to eAdsFree.
			i_ChangeState( eAdsState.eAdsPrintExec );
			m_isResult = false;

			//! ランダムで選ばれた広告の表示
			m_ShowAdsIndexIntersticial = i_LotteryAdsType( m_PrintType, isReturnFree );
			if( m_ShowAdsIndexIntersticial == -1 )
			{
				i_ChangeState( eAdsState.eAdsEnd );
				return;
			}
			// The lottery returns a position in the rotation list, so it is mapped to a provider
			// index before showing; the time stamp feeds isAdsSpaceTypeOK.
			m_AdsManagers[m_AdsIndexIntersticial[m_ShowAdsIndexIntersticial]].ShowAdsInterstitial();
			m_AdsSpaceTimeCheck[m_AdsIndexIntersticial[m_ShowAdsIndexIntersticial]] = TimeManager.GetInstance().m_Time;
		}
	}

	public static void AdsEndHandling()
	{
		// Cut-in endings go to CutinAdsRefrashTime; normal endings call
		// NativePlugin.AdsRefrashTime only when the ad was tapped. The result and state reset
		// either way.
		if( m_PrintType == ePrintType.ePrintType_CutIn )
		{
			CutinAdsRefrashTime();
		}
		else
		{
			if( m_isResult )
			{
				NativePlugin.AdsRefrashTime();
			}
		}
		m_isResult = false;
		i_ChangeState( eAdsState.eAdsFree );
	}

	/// <summary>
	/// バナー表示切り替え
	/// </summary>
	/// <param name="isVis">表示が有効か</param>
	public void AdsBannerVisible( bool isVis )
	{
		try {
			if( isVis )
			{
				// Round-robin: each pass steps the position by one modulo the list size and shows
				// the first provider that reports ready. With three entries and position -1 the
				// order tried is 0, 1, 2; an empty list does nothing.
				for( int i = 0; i < m_AdsIndexCanterBanner.Count; i++ )
				{
					m_ShowAdsIndexCenterBanner = ( m_ShowAdsIndexCenterBanner + 1 ) % m_AdsIndexCanterBanner.Count;
					if( m_AdsManagers[m_AdsIndexCanterBanner[m_ShowAdsIndexCenterBanner]].isCenterAdsBannerView() )
					{
						m_AdsManagers[m_AdsIndexCanterBanner[m_ShowAdsIndexCenterBanner]].CenterAdsBannerView( true );
						break;
					}
				}
				
			}
			else
			{
				// Hiding targets only the last shown provider; -1 means nothing has been shown.
				if( m_ShowAdsIndexCenterBanner != -1 )
				{
					m_AdsManagers[m_AdsIndexCanterBanner[m_ShowAdsIndexCenterBanner]].CenterAdsBannerView( false );
				}
			}
		}
		catch (System.Exception e) {
			// An exception is logged and returns early, so the under banner is not toggled in that
			// case.
			Debug.Log( m_ShowAdsIndexUnderBanner.ToString() + "\n\n\n\n" + e.ToString() + "\n\n\n\n" ); 
			return;
		}
		// Center and under banners are toggled together.
		AdsUnderBannerVisible( isVis );
	}

	/// <summary>
	/// バナー表示　アンダー
	/// </summary>
	/// <param name="isVis"></param>
	public void AdsUnderBannerVisible( bool isVis )
	{
		try {
			if( isVis )
			{
				for( int i = 0; i < m_AdsIndexUnderBanner.Count; i++ )
				{
					m_ShowAdsIndexUnderBanner = ( m_ShowAdsIndexUnderBanner + 1 ) % m_AdsIndexUnderBanner.Count;
					if( m_AdsManagers[m_AdsIndexUnderBanner[m_ShowAdsIndexUnderBanner]].isUnderAdsBannerVisible() )
					{
						m_AdsManagers[m_AdsIndexUnderBanner[m_ShowAdsIndexUnderBanner]].UnderAdsBannerVisible( true );
						break;
					}
				}
				
			}
			else
			{
				if( m_ShowAdsIndexUnderBanner != -1 )
				{
					m_AdsManagers[m_AdsIndexUnderBanner[m_ShowAdsIndexUnderBanner]].UnderAdsBannerVisible( false );
				}
			}
		}
		catch (System.Exception e) {
			Debug.Log( m_ShowAdsIndexUnderBanner.ToString() + "\n\n\n\n" + e.ToString() + "\n\n\n\n" ); 
		}
	}

	/// <summary>
	/// Center広告のタップを確認する
	/// </summary>
	/// <returns></returns>
	public bool AdsCenterBannerisTouch()
	{
		try {
			// With no banner shown the position is -1, the list lookup throws, and the catch
			// yields false.
			return m_AdsManagers[m_AdsIndexCanterBanner[m_ShowAdsIndexCenterBanner]].isSuccessCenterBanner();
		}
		catch( System.Exception ) {
		}
		return false;
	}

	/// <summary>
	/// Under広告のタップを確認する
	/// </summary>
	/// <returns></returns>
	public bool AdsUnderBannerisTouch()
	{
		try {
			return m_AdsManagers[m_AdsIndexUnderBanner[m_ShowAdsIndexUnderBanner]].isSuccessUnderBanner();
		}
		catch( System.Exception ) {
		}
		return false;
	}

	/// <summary>
	/// Set by AdsBannerMainLoopRebornPop and consumed once by RebornCheck, so banners are shown
	/// again on the first check after the pop.
	/// </summary>
	static bool m_isReborn = false;
	/// <summary>
	/// メインループの復活ポップと機能連携する為に用意
	/// </summary>
	public void RebornCheck()
	{
		if (m_isReborn)
		{
			m_isReborn = false;
			AdsBannerVisible( true );
		}
	}

	//! メインループの復活ポップと機能連携する為に用意 
	//! 実際の処理本体はコンティニューが付く物に定義しています
	public static void AdsBannerMainLoopRebornPop()
	{
		m_isReborn = true;
	}

	#endregion
#region 特殊処理

	/// <summary>
	/// カットイン抽選後の復路バグる事なく作業するプログラム
	/// </summary>
	private static void CutinAdsRefrashTime()
	{
	}
	#endregion

#region ■内部処理系関数

	/// <summary>
	/// Last show time per provider, indexed by eADS_INDEX and filled in Awake.
	/// </summary>
	private static List<DateTime>	m_AdsSpaceTimeCheck = new List<DateTime>();
	/// <summary>
	/// 広告可能時間を取得
	/// </summary>
	/// <returns></returns>
	public bool AdsSpaceOverTimeCheck(ePrintType Printtype = ePrintType.ePrintType_Normal)
	{
		// Checks run in order: cut-in, cheat cancel, server time, network, provider readiness,
		// then the global time window. The first failure returns false.
		if( Printtype == ePrintType.ePrintType_CutIn )
		{
			return false;
		}

		if ( m_isCheatStaticAdsCancel )
			return false;


		if( !i_ServerTimeCheck() )
		{
			return false;
		}

		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			return false;
		}

		if ( !i_AllAdsCheck() )
		{
			return false;
		}

		// Local time corrected by the server lag must have reached this next-allowed time.
		DateTime TimeClassNext = Global.GetInstance().m_AdsSpaceTime;
		
		// No ad before the next allowed time that the last clicked ad set.
		if (TimeManager.GetInstance().m_Time - MyMobileBackEnd.GetServerTimelag() < TimeClassNext)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// バナー表示用オブジェクトの作成
	/// </summary>
	public void SetUpAdsBannerObject()
	{
		// Banners come only from the nend provider; this must run before that provider reports a
		// banner as ready.
		m_NendAdManager.SetUpBanner();
	}
	/// <summary>
	/// バナー表示用オブジェクトの削除
	/// </summary>
	public void DeleteAdsBannerObject()
	{
		m_NendAdManager.DeleteBanner();
	}

	/// <summary>
	/// コンティン周りの広告が再生出来るようにするための 機能
	/// </summary>
	/// <param name="isVis"></param>
	private void SetContVisible( bool isVis )
	{

	}

	private void AdsExecUpdate()
	{

		// The show is polled only after WAIT_TIME units, which is 1 / 62.5 = 0.016 seconds.
		m_ProductTimer += Time.deltaTime * 62.5f;

		if( m_ProductTimer >= WAIT_TIME )
		{
			if( m_AdsManagers[m_AdsIndexIntersticial[m_ShowAdsIndexIntersticial]].isEndShow() )
			{
				// The result is read before RefreshAdsInterSticial, which lets the provider start
				// its reload.
				m_isResult = m_AdsManagers[m_AdsIndexIntersticial[m_ShowAdsIndexIntersticial]].isSuccessInterSticial();
				m_OnGUItext += "今回の結果：" + m_isResult.ToString() + "\n";
				m_AdsManagers[m_AdsIndexIntersticial[m_ShowAdsIndexIntersticial]].RefreshAdsInterSticial();

				i_ChangeState( eAdsState.eAdsEndWait );
			}
		}
	}

	/// <summary>
	/// サーバー時間が有効か調べる
	/// </summary>
	/// <returns></returns>
	private static bool i_ServerTimeCheck()
	{
		return MyMobileBackEnd.isServerTimeGet();
	}

	/// <summary>
	/// 変数の中身を書き換えるだけ
	/// </summary>
	/// <param name="state"></param>
	private static void i_ChangeState( eAdsState state )
	{
		m_State = state;
	}

	/// <summary>
	/// その状態か確認する
	/// </summary>
	/// <param name="state"></param>
	/// <returns></returns>
	private static bool i_NowState( eAdsState state )
	{
		return ( m_State == state );
	}

	/// <summary>
	/// コインの表示文字を出力する
	/// </summary>
	/// <param name="Per"></param>
	/// <returns></returns>
	private static string i_CoinGetAstring( float Per )
	{
		// The cast truncates, so Per 0.99 gives "+ 9".
		return "+ " + ( (int)( 10 * Per ) );
	}

	/// <summary>
	/// すべての広告の存在を確かめる
	/// </summary>
	/// <returns></returns>
	private bool i_AllAdsCheck( ePrintType printtype = ePrintType.ePrintType_Normal )
	{
		if ( printtype == ePrintType.ePrintType_Normal )
		{
			for (int i = 0; i < m_AdsIndexIntersticial.Count; i++)
			{
				// True as soon as any registered interstitial provider is both loaded and past its
				// spacing.
				if (m_AdsManagers[m_AdsIndexIntersticial[i]].isShowAdsInterstitial()
                    && isAdsSpaceTypeOK((eADS_INDEX)m_AdsIndexIntersticial[i]))
				{
					return true;
				}
			}
		}
		else
		{
			return false;
		}
		return false;
	}
	/// <summary>
	/// 広告次の表示まで充分かどうか
	/// </summary>
	/// <param name="adtype"></param>
	/// <returns></returns>
    static bool isAdsSpaceTypeOK( eADS_INDEX adtype )
    {
        if (adtype == eADS_INDEX.eAdmob)
        {
			// A provider shown at time T is ready again from T + 60 seconds; other providers have
			// no spacing.
			return m_AdsSpaceTimeCheck[(int)adtype].AddSeconds( ADS_SPACE_TIME＿SEC ) <= TimeManager.GetInstance().m_Time;
        }
        return true;
    }
	
	/// <summary>
	/// 広告のタイプを抽選する
	/// </summary>
	/// <param name="isreturnFree">故障扱いでの彩選もするか</param>
	/// <returns></returns>
	private int i_LotteryAdsType( ePrintType p_Type, bool isreturnFree = false )
	{
		for (int i = 0; i < m_AdsIndexIntersticial.Count; i++)
		{
			// Starts one past the last shown position and wraps. With three entries and last
			// position 1 it tries 2, 0, 1, so each provider gets a turn before any repeats. It
			// returns a list position, or -1 when no provider is ready.
			int setIndex = ( i + ( m_ShowAdsIndexIntersticial + 1 ) ) % m_AdsIndexIntersticial.Count;
			if (isAdsSpaceTypeOK((eADS_INDEX)m_AdsIndexIntersticial[setIndex])
				&& m_AdsManagers[m_AdsIndexIntersticial[setIndex]].isShowAdsInterstitial())
            {

				if ( isreturnFree )
				{
					return setIndex;
				}
				return setIndex;
            }
        }
		return -1;
	}
#endregion
}
