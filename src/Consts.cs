using UnityEngine;

/// <summary>
/// ゲーム全体で使う定数
/// </summary>
public static class Consts
{
	// ボタンの色
	public static readonly Color TOUCH_COLOR		= new Color( 0.6f, 0.6f, 0.6f, 1.0f );	// 押してる時
	public static readonly Color DEFAULT_COLOR		= new Color( 1.0f, 1.0f, 1.0f, 1.0f );	// 通常
	public static readonly Color DONT_TOUCH_COLOR	= new Color( 0.4f, 0.4f, 0.4f, 1.0f );	// 押せない時

	/// <summary>
	/// フェードの状態。SceneManager.Awake の FadeAction 配列と同じ並び
	/// </summary>
	public enum eFadeState
	{
		eNone,
		eFadeIn,
		eFadeOut,
		eFinish,
		eFadeInOut,
	}

	/// <summary>
	/// 課金アイテム。Global の個数リストの添字
	/// </summary>
	public enum eCHARGE_ITEMs
	{
		eMASK		= 0,	// マスク
		eHINT		= 1,	// ヒント
		eSHUFFLE	= 2,	// シャッフル
		eBOMB		= 3,	// ばくはつ
	}

	/// <summary>
	/// ミニゲームID。ハイスコアの配列の添字なので 21 未満
	/// </summary>
	public enum eMiniGameIDs
	{
		eHONGKONG = 0,		// 麻雀牌のゲーム
	}

	/// <summary>
	/// GA カスタムディメンション。値がそのままスロット番号
	/// </summary>
	public enum eCustomDimension
	{
		eUniqueID		= 1,
		eTime			= 2,
		ePlayStartDate	= 3,
		eMostClearStage	= 4,
		eCHARGE_INFO	= 5,
		eADSInfo		= 6,
		eInfomationText	= 7,
		eStageName		= 8,
	}

	/// <summary>
	/// GA カスタム指標。値がそのままスロット番号
	/// </summary>
	public enum eCustomMetric
	{
		eAdsViewNum	= 1,
		eAdsPushNum	= 2,
		eTryNum		= 3,
		eSuccessNum	= 4,
		eFailNum	= 5,
	}
}
