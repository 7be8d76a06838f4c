/*
 * Runs one stage of the tile game as a state machine in m_Sequence, advanced by ExecUpdate each
 * frame through start window, play, stop window, clear result and time-up telop. Initialize picks
 * the stage, reads its time limit and tile kinds from the shared limit-time table, and rebuilds
 * the board: tiles are clones of m_TileBase, placed by i_SetLayout and given kinds by i_Deal so
 * they can be cleared pair by pair. During play, free tiles are matched by frameIndex, items spend
 * Global's counts, and a board with no free pair is dealt again. The caller reads isEndGame,
 * isStopGame and isConitnue, and AddTime resumes after a time-out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MAIN;
using Utility;

/// <summary>
/// 麻雀牌のソリティア（段級戦）。牌の上に牌が乗っていなくて、左か右が空いている牌が「自由な牌」。
/// 自由な牌を同じ種類で2枚タッチすると消える。制限時間内に全部消せばクリア。
/// 牌は m_TileBase の複製で、名前は "Tile" + 番号。種類は frameIndex ＝ グループ×10 + Order
/// （グループ 0～5 が A～F、6 風牌、7 三元牌、8 季節、9 花。Sub の列は同じグループ）。
/// 置き場所は段（layer）・列（col）・行（row）で、上の段は PAI_LAYER_OFFSET だけずらして重ねる。
/// </summary>
public class HongKong : MiniGameBase
{
	//牌のひな形（見えない）
	[SerializeField] private OTSprite		m_TileBase;
	[SerializeField] private OTTextSprite	m_TimeTitleText;
	[SerializeField] private OTTextSprite	m_TimeText;
	[SerializeField] private OTTextSprite	m_PaiRestTitleText;
	[SerializeField] private OTTextSprite	m_PaiRestText;
	//アイテムボタン（マスク、ヒント、シャッフル、ばくはつ）
	[SerializeField] private OTSprite[]		m_ItemButton = new OTSprite[4];
	/// <summary>
	/// Same index as m_ItemButton; UpdateTimeText writes item n's owned count from Global into
	/// entry n.
	/// </summary>
	[SerializeField] private OTTextSprite[]	m_ItemNumText = new OTTextSprite[4];

	/// <summary>
	/// 1枚の牌。種類は m_Sprite.frameIndex
	/// </summary>
	private class PaiData
	{
		public OTSprite	m_Sprite;
		public int		m_Layer;
		public int		m_Col;
		public int		m_Row;
		/// <summary>
		/// False once the tile is removed. i_Deal also clears it on tiles it has just given a kind,
		/// then sets it back to true on every tile in its list.
		/// </summary>
		public bool		m_isLive;
	}

	// 牌の並べ方：6列、上の段ほど両端が1列ずつ狭い、3段まで
	private const int		BOARD_COLS = 6;
	/// <summary>
	/// With 6 columns and each layer one column narrower at both ends, one row holds 6 + 4 + 2 = 12
	/// tiles over the three layers, which i_SetLayout relies on.
	/// </summary>
	private const int		BOARD_LAYERS = 3;
	private const float		PAI_W = 64.0f;			// 列の間隔
	private const float		PAI_H = 80.0f;			// 行の間隔
	private const float		BOARD_Y = 20.0f;		// 盤の中心
	private static readonly Vector2	PAI_SIZE = new Vector2( 60.0f, 76.0f );		// 隣と重ならない大きさ
	private static readonly Vector2	PAI_LAYER_OFFSET = new Vector2( -3.0f, 4.0f );	// 1段上のずれ

	private static readonly Color	SELECT_COLOR = new Color( 1.0f, 0.8f, 0.4f, 1.0f );	// 選択中
	private static readonly Color	HINT_COLOR = new Color( 0.6f, 1.0f, 0.6f, 1.0f );	// ヒント点滅

	/// <summary>
	/// i_PlayUpdate lowers m_HintCount by 62.5 per second, so 187.5 lasts 3 seconds of play.
	/// </summary>
	private const float	HINT_TIME = 3.0f * 62.5f;	// ヒントの点滅時間
	private const int	BOMB_PAIR_NUM = 5;			// ばくはつで消える組数

	// シーケンス
	private const int	SEQ_NONE = 0;
	private const int	SEQ_START_OPEN = 10;
	private const int	SEQ_START_WAIT = 15;
	private const int	SEQ_START_CLOSE = 20;
	private const int	SEQ_START_END = 25;
	private const int	SEQ_PLAY = 100;
	private const int	SEQ_STOP_OPEN = 200;
	private const int	SEQ_STOP_WAIT = 210;
	private const int	SEQ_STOP_CLOSE = 220;
	private const int	SEQ_CLEAR = 300;
	private const int	SEQ_CLEAR_END = 310;
	private const int	SEQ_TIME_UP = 400;
	private const int	SEQ_CONTINUE = 410;

	/// <summary>
	/// ExecUpdate moves on from the open, close, stop-wait, clear and time-up states by itself;
	/// SEQ_START_WAIT, SEQ_START_END, SEQ_CLEAR_END and SEQ_CONTINUE stay until a public method
	/// sets a new state.
	/// </summary>
	private int		m_Sequence = SEQ_NONE;
	private bool	m_isAwake = false;
	private int		m_StageNumber;
	private float	m_Time;				// 残り時間（秒）
	private float	m_PlayTime;			// 遊んだ時間（秒）
	private bool	m_isBoardVisible = false;
	private List<PaiData>	m_PaiList = new List<PaiData>();
	private PaiData	m_SelectPai;
	/// <summary>
	/// Set by the mask item and cleared only by Initialize, so it lasts for the rest of the stage,
	/// continues included.
	/// </summary>
	private bool	m_isMask;
	private PaiData	m_HintPaiA;
	private PaiData	m_HintPaiB;
	private float	m_HintCount;
	private List<EffectBomb>	m_EffectList = new List<EffectBomb>();
	private System.Random	m_Random = new System.Random();

	private void Awake()
	{
		// 画面の配置：上に時間と残り牌、右上にストップ、下にアイテム
		m_TileBase.visible = false;
		m_TimeTitleText.position = new Vector2( -170.0f, 300.0f );
		m_TimeText.position = new Vector2( -100.0f, 300.0f );
		m_PaiRestTitleText.position = new Vector2( 20.0f, 300.0f );
		m_PaiRestText.position = new Vector2( 100.0f, 300.0f );
		m_StopButton.position = new Vector2( 200.0f, 300.0f );
		m_TimeTitleText.text = "じかん";
		m_PaiRestTitleText.text = "のこり";
		for( int n = 0; n < m_ItemButton.Length; n++ )
		{
			// Buttons sit 110 apart at x = -165, -55, 55 and 165; frameIndex n gives button n the
			// frame for item n, the same index i_TouchItemButton returns.
			m_ItemButton[n].position = new Vector2( -165.0f + 110.0f * n, -300.0f );
			m_ItemButton[n].frameIndex = n;
			m_ItemNumText[n].position = new Vector2( -135.0f + 110.0f * n, -330.0f );
		}
		// m_isBoardVisible is still false here, so texts, buttons and tiles start hidden until
		// BoardPopActionStart.
		i_SetBoardVisible();
	}

	/// <summary>
	/// ステージを用意してスタートウィンドウを開く。isNext なら次のステージ
	/// </summary>
	public override void Initialize( bool isNext = false )
	{
		if( !m_isAwake )
		{
			InitAwake( Consts.eMiniGameIDs.eHONGKONG );
			m_isAwake = true;
		}
		COMMON.CommonPetData.DataLimitTime limit = COMMON.CommonPetData.getInstance().m_LimitTime;

		// The stage index is zero-based; with isNext it moves on by one and is written back so
		// Global holds the same stage.
		m_StageNumber = Global.GetInstance().m_SetPlanNumber;
		if( isNext )
		{
			m_StageNumber++;
			Global.GetInstance().m_SetPlanNumber = m_StageNumber;
		}
		m_Time = limit.m_LimitTime[m_StageNumber];
		m_PlayTime = 0.0f;
		m_isSuccess = false;
		m_isMask = false;
		m_SelectPai = null;
		m_HintPaiA = null;
		m_HintPaiB = null;
		m_HintCount = 0.0f;

		// Destroys the previous stage's tiles and effects, then builds and deals new ones; they
		// stay hidden while the board is hidden.
		i_CreateBoard();
		UpdateTimeText();

		SetStartWindowText( limit.m_StageName[m_StageNumber], limit.m_HaipaiTotalNum[m_StageNumber], (int)limit.m_LimitTime[m_StageNumber],
			m_StageNumber, "スタート", 0, 0, limit.m_GamePlayCash[m_StageNumber] );
		SetStaticStartMode();
	}

	public int GetNowPlayStageNumber()
	{
		return m_StageNumber;
	}

	/// <summary>
	/// Also refreshes the tiles-left count and every item count, so it is called after any change
	/// to them.
	/// </summary>
	public void UpdateTimeText()
	{
		m_TimeText.text = i_GetRestSecond().ToString();
		m_PaiRestText.text = GetPaiRest().ToString();
		for( int n = 0; n < m_ItemNumText.Length; n++ )
		{
			m_ItemNumText[n].text = Global.GetInstance().GetChargeItemNum( (Consts.eCHARGE_ITEMs)n ).ToString();
		}
	}

	public int GetPaiRest()
	{
		int rest = 0;
		for( int i = 0; i < m_PaiList.Count; i++ )
		{
			if( m_PaiList[i].m_isLive )
			{
				rest++;
			}
		}
		return rest;
	}

	public void BoardPopActionStart()
	{
		m_isBoardVisible = true;
		i_SetBoardVisible();
	}

	public void BoardHideActionStart()
	{
		m_isBoardVisible = false;
		i_SetBoardVisible();
	}

	/// <summary>
	/// The only way out of SEQ_START_WAIT, which ExecUpdate leaves untouched.
	/// </summary>
	public void SetCloseStartWindow()
	{
		m_Sequence = SEQ_START_CLOSE;
	}

	public override bool isEndStartWindowAction()
	{
		return m_Sequence == SEQ_START_END;
	}

	/// <summary>
	/// スタートウィンドウからやり直す。前のリザルトや紙吹雪は片付ける
	/// </summary>
	public void SetStaticStartMode()
	{
		SetResultWindowVisible( false );
		FrakeStop();
		SetStartWindowFirstAction();
		m_Sequence = SEQ_START_OPEN;
	}

	public void AdvancedNowStagePlayCount()
	{
		AdvancePlayCount();
		m_Sequence = SEQ_PLAY;
	}

	public void AdvancedNowStageFailCount()
	{
		AnalyticsManager.GetInstance().m_GAManager.PostMessage( GAManager.ePostMessageType.ePOST_FAIL_COUNT, "Stage" + ( m_StageNumber + 1 ).ToString() );
	}

	public override void ExecUpdate()
	{
		// Finished bomb effects are removed in every state, not only during play.
		i_EffectUpdate();

		switch( m_Sequence )
		{
		case SEQ_START_OPEN:
			if( StartWindowOpenAction() )
			{
				m_Sequence = SEQ_START_WAIT;
			}
			break;

		case SEQ_START_CLOSE:
			if( StartWindowCloseAction() )
			{
				m_Sequence = SEQ_START_END;
			}
			break;

		//-------------------------------------
		// ゲーム中
		case SEQ_PLAY:
			i_PlayUpdate();
			break;

		//-------------------------------------
		// ストップウィンドウ
		case SEQ_STOP_OPEN:
			if( StopWindowOpenAction() )
			{
				m_Sequence = SEQ_STOP_WAIT;
			}
			break;

		case SEQ_STOP_WAIT:
			// 「はい」はMainManagerが見る。「いいえ」でゲームにもどる
			if( TouchStopWindowRightButton() )
			{
				m_Sequence = SEQ_STOP_CLOSE;
			}
			break;

		case SEQ_STOP_CLOSE:
			if( StopWindowCloseAction() )
			{
				m_Sequence = SEQ_PLAY;
			}
			break;

		//-------------------------------------
		// クリア
		case SEQ_CLEAR:
			if( ResultProduction() )
			{
				m_Sequence = SEQ_CLEAR_END;
			}
			break;

		//-------------------------------------
		// 時間切れ
		case SEQ_TIME_UP:
			// After the time-out telop the game stays in SEQ_CONTINUE, reported by isConitnue,
			// until AddTime resumes play.
			if( BaseTelopPnlyAction() )
			{
				m_Sequence = SEQ_CONTINUE;
			}
			break;
		}
	}

	public override bool isEndGame()
	{
		return m_Sequence == SEQ_CLEAR_END;
	}

	public override bool isStopGame()
	{
		return m_Sequence == SEQ_STOP_OPEN || m_Sequence == SEQ_STOP_WAIT;
	}

	public override bool isConitnue()
	{
		return m_Sequence == SEQ_CONTINUE;
	}

	/// <summary>
	/// 時間を足して続きから
	/// </summary>
	public override void AddTime( int addTime )
	{
		// Time is added to what is left, which is 0 after a time-out, so AddTime(30) resumes with
		// 30 seconds.
		m_Time += addTime;
		ConvenienceVliable.GetInstance().PlusAddTime( addTime );
		UpdateTimeText();
		m_Sequence = SEQ_PLAY;
	}

	public override void DestroyUsedObject()
	{
		for( int i = 0; i < m_PaiList.Count; i++ )
		{
			GameObject.DestroyObject( m_PaiList[i].m_Sprite.gameObject );
		}
		m_PaiList.Clear();
		for( int i = 0; i < m_EffectList.Count; i++ )
		{
			GameObject.DestroyObject( m_EffectList[i].gameObject );
		}
		m_EffectList.Clear();
	}

	//-----------------------------------------------------------------
	// ゲーム中
	//-----------------------------------------------------------------
	private void i_PlayUpdate()
	{
		// The stop button is checked first and returns, so an item or tile released on the same
		// frame is ignored.
		if( TouchStopButton() )
		{
			SetStopWindowFirstAction();
			m_Sequence = SEQ_STOP_OPEN;
			return;
		}

		int item = i_TouchItemButton();
		if( item != -1 )
		{
			i_UseItem( (Consts.eCHARGE_ITEMs)item );
		}

		if( m_HintCount > 0.0f )
		{
			m_HintCount -= Time.deltaTime * 62.5f;
		}
		// Colours are reset before i_TouchPai, so the press tint it puts on the tile under the
		// finger survives this frame.
		i_UpdatePaiColor();

		PaiData pai = i_TouchPai();
		if( pai != null )
		{
			i_SelectPai( pai );
		}

		// The clear check comes before time is taken off, so a board emptied on the frame time
		// would run out still counts as cleared.
		if( GetPaiRest() == 0 )
		{
			i_GameClear();
			return;
		}

		m_PlayTime += Time.deltaTime;
		m_Time -= Time.deltaTime;
		if( m_Time <= 0.0f )
		{
			m_Time = 0.0f;
			UpdateTimeText();
			ConvenienceVliable.GetInstance().StartFailSituation( m_StageNumber, (int)COMMON.CommonPetData.getInstance().m_LimitTime.m_LimitTime[m_StageNumber], GetPaiRest() );
			SetBaseTelopFinishAction( eFinishState.eTIME_OUT );
			m_Sequence = SEQ_TIME_UP;
			return;
		}
		UpdateTimeText();
	}

	// 牌をタッチした時：自由な牌だけ選べる。同じ種類が選ばれていれば2枚とも消す
	private void i_SelectPai( PaiData pai )
	{
		if( !i_isFreePai( pai, m_PaiList ) )
		{
			Singleton<AudioManager>.instance.playSe2( "TOUCH_NO" );
			return;
		}
		// Touching the selected tile again deselects it; a free tile with the same frameIndex as
		// the selection removes both and re-deals if no free pair is left; any other free tile
		// becomes the selection.
		if( m_SelectPai == pai )
		{
			m_SelectPai = null;
		}
		else if( m_SelectPai != null && m_SelectPai.m_Sprite.frameIndex == pai.m_Sprite.frameIndex )
		{
			Singleton<AudioManager>.instance.playSe2( "TOUCH_YES" );
			i_RemovePai( m_SelectPai );
			i_RemovePai( pai );
			i_CheckStuck();
		}
		else
		{
			m_SelectPai = pai;
		}
		i_UpdatePaiColor();
	}

	private void i_RemovePai( PaiData pai )
	{
		pai.m_isLive = false;
		pai.m_Sprite.visible = false;
		if( m_SelectPai == pai )
		{
			m_SelectPai = null;
		}
		if( m_HintPaiA == pai || m_HintPaiB == pai )
		{
			m_HintCount = 0.0f;
		}
	}

	// 自由な組がなくなったら、残りを配り直す
	private void i_CheckStuck()
	{
		// Re-dealing when stuck costs no item; the pair found here is not used.
		if( GetPaiRest() > 0 && !i_FindFreePair( out PaiData a, out PaiData b ) )
		{
			i_Shuffle();
		}
	}

	private void i_UseItem( Consts.eCHARGE_ITEMs item )
	{
		if( Global.GetInstance().GetChargeItemNum( item ) <= 0 )
		{
			Singleton<AudioManager>.instance.playSe2( "TOUCH_NO" );
			return;
		}
		Global.GetInstance().UseChargeItems( item );
		Singleton<AudioManager>.instance.playSe2( "TOUCH_YES" );

		switch( item )
		{
		case Consts.eCHARGE_ITEMs.eMASK:
			m_isMask = true;
			break;

		case Consts.eCHARGE_ITEMs.eHINT:
			// Takes the first free pair in list order; if there is none, both hint tiles are null
			// and nothing flashes.
			i_FindFreePair( out m_HintPaiA, out m_HintPaiB );
			m_HintCount = HINT_TIME;
			break;

		case Consts.eCHARGE_ITEMs.eSHUFFLE:
			i_Shuffle();
			break;

		case Consts.eCHARGE_ITEMs.eBOMB:
			// The explosion plays at the board centre and is kept in m_EffectList until
			// i_EffectUpdate sees it end.
			EffectBomb effect = Singleton<MainResourceManager>.instance.CreateComponent<EffectBomb>( "Component/EffectBomb" );
			effect.transform.parent = this.transform;
			effect.SetPosition( new Vector2( 0.0f, BOARD_Y ) );
			m_EffectList.Add( effect );
			// Removes at most BOMB_PAIR_NUM pairs, fewer if free pairs run out, each time the
			// first free pair in list order.
			for( int n = 0; n < BOMB_PAIR_NUM && i_FindFreePair( out PaiData a, out PaiData b ); n++ )
			{
				i_RemovePai( a );
				i_RemovePai( b );
			}
			i_CheckStuck();
			break;
		}
	}

	// 終わった爆発を消す
	private void i_EffectUpdate()
	{
		for( int i = m_EffectList.Count - 1; i >= 0; i-- )
		{
			if( m_EffectList[i].isEnd() )
			{
				GameObject.DestroyObject( m_EffectList[i].gameObject );
				m_EffectList.RemoveAt( i );
			}
		}
	}

	private void i_GameClear()
	{
		COMMON.CommonPetData.DataLimitTime limit = COMMON.CommonPetData.getInstance().m_LimitTime;
		Global global = Global.GetInstance();
		int restSecond = i_GetRestSecond();
		int clearSecond = (int)m_PlayTime;
		// The prize is whole seconds left times the stage's per-second cash: 12.3 seconds left
		// gives restSecond 13, and at 10 per second a prize of 130.
		int prize = restSecond * limit.m_ClearSecondCash[m_StageNumber];

		m_isSuccess = true;
		global.m_HaveMoney += prize;
		if( prize > 0 )
		{
			global.m_PassBookInfomation.MemoryPassBook( DateTime.Now, "[NUM]段級クリア賞金".Replace( "[NUM]", ( m_StageNumber + 1 ).ToString() ), prize );
		}
		// 街の最後のステージはゲートのタイマー、それ以外は次のステージを開ける
		if( limit.m_CtrlGateNum[m_StageNumber] != 0 )
		{
			global.SetTimerMode( m_StageNumber, limit.m_GateOpenTime[m_StageNumber] );
		}
		else
		{
			global.SetOpenStage( m_StageNumber + 1 );
		}
		AnalyticsManager.GetInstance().m_GAManager.PostMessage( GAManager.ePostMessageType.ePOST_SUCCESS_COUNT, "Stage" + ( m_StageNumber + 1 ).ToString() );
		ConvenienceVliable.GetInstance().i_SendFailInfomation( "クリア", clearSecond );

		UpdateTimeText();
		SetResultTextNumbers( m_StageNumber, clearSecond, 0, 0, 0, true, restSecond, 0, restSecond );
		SetResultProductionStart( prize, 0, restSecond, clearSecond, eFinishState.eGreat );
		m_Sequence = SEQ_CLEAR;
	}

	private int i_GetRestSecond()
	{
		// Rounds up, so 0.2 seconds left shows as 1 and only exactly 0 shows as 0.
		return (int)Math.Ceiling( m_Time );
	}

	//-----------------------------------------------------------------
	// 牌の判定
	//-----------------------------------------------------------------

	/// <summary>
	/// 上に牌が乗っていなくて、左か右が空いていれば自由
	/// </summary>
	private bool i_isFreePai( PaiData pai, List<PaiData> list )
	{
		bool isLeft = false;
		bool isRight = false;
		for( int i = 0; i < list.Count; i++ )
		{
			PaiData other = list[i];
			// Only live tiles in the same row matter; rows never block one another.
			if( !other.m_isLive || other.m_Row != pai.m_Row )
			{
				continue;
			}
			// A tile is covered only by a live tile one layer up in the same column; the layer
			// offset affects drawing only.
			if( other.m_Layer == pai.m_Layer + 1 && other.m_Col == pai.m_Col )
			{
				return false;
			}
			if( other.m_Layer == pai.m_Layer )
			{
				if( other.m_Col == pai.m_Col - 1 ) isLeft = true;
				if( other.m_Col == pai.m_Col + 1 ) isRight = true;
			}
		}
		// Free when at least one side is open. Example: with live same-layer neighbours at columns
		// 1 and 3, the tile at column 2 is blocked; removing either neighbour frees it.
		return !isLeft || !isRight;
	}

	private bool i_FindFreePair( out PaiData a, out PaiData b )
	{
		for( int i = 0; i < m_PaiList.Count; i++ )
		{
			if( !m_PaiList[i].m_isLive || !i_isFreePai( m_PaiList[i], m_PaiList ) )
			{
				continue;
			}
			for( int j = i + 1; j < m_PaiList.Count; j++ )
			{
				if( m_PaiList[j].m_isLive && m_PaiList[j].m_Sprite.frameIndex == m_PaiList[i].m_Sprite.frameIndex && i_isFreePai( m_PaiList[j], m_PaiList ) )
				{
					a = m_PaiList[i];
					b = m_PaiList[j];
					return true;
				}
			}
		}
		a = null;
		b = null;
		return false;
	}

	// 指の下の一番上の牌。押している間は色を変えて、離した時に返す
	private PaiData i_TouchPai()
	{
		Vector2 mpos = OT.view.mouseWorldPosition;
		PaiData top = null;
		for( int i = 0; i < m_PaiList.Count; i++ )
		{
			PaiData pai = m_PaiList[i];
			// Of the live tiles under the point, the one on the highest layer wins; on equal
			// layers the earlier one in the list is kept.
			if( pai.m_isLive && JudgementUtility.JudgementPointToSprite( mpos, pai.m_Sprite ) && ( top == null || pai.m_Layer > top.m_Layer ) )
			{
				top = pai;
			}
		}
		if( top != null )
		{
			if( Input.GetMouseButton( 0 ) )
			{
				top.m_Sprite.tintColor = Consts.TOUCH_COLOR;
			}
			if( Input.GetMouseButtonUp( 0 ) )
			{
				return top;
			}
		}
		return null;
	}

	// 選択、ヒント、マスクの色
	private void i_UpdatePaiColor()
	{
		// The flash is on while int(m_HintCount / 10) is even: from 187.5 down to 180 it is on,
		// below 180 down to 170 off, and so on, each band lasting 0.16 seconds.
		bool isHintFlash = m_HintCount > 0.0f && ( (int)( m_HintCount / 10.0f ) ) % 2 == 0;
		for( int i = 0; i < m_PaiList.Count; i++ )
		{
			PaiData pai = m_PaiList[i];
			Color color = Consts.DEFAULT_COLOR;
			// Later checks win: selection over hint over mask dimming of blocked tiles.
			if( m_isMask && !i_isFreePai( pai, m_PaiList ) )
			{
				color = Consts.DONT_TOUCH_COLOR;
			}
			if( isHintFlash && ( pai == m_HintPaiA || pai == m_HintPaiB ) )
			{
				color = HINT_COLOR;
			}
			if( pai == m_SelectPai )
			{
				color = SELECT_COLOR;
			}
			pai.m_Sprite.tintColor = color;
		}
	}

	private int i_TouchItemButton()
	{
		Vector2 vec = OT.view.mouseWorldPosition;
		for( int n = 0; n < m_ItemButton.Length; n++ )
		{
			if( JudgementUtility.JudgementPointToSprite( vec, m_ItemButton[n] ) )
			{
				if( Input.GetMouseButton( 0 ) )
				{
					m_ItemButton[n].tintColor = Consts.TOUCH_COLOR;
				}
				if( Input.GetMouseButtonUp( 0 ) )
				{
					m_ItemButton[n].tintColor = Consts.DEFAULT_COLOR;
					return n;
				}
			}
			else
			{
				m_ItemButton[n].tintColor = Consts.DEFAULT_COLOR;
			}
		}
		return -1;
	}

	//-----------------------------------------------------------------
	// 配牌
	//-----------------------------------------------------------------

	/// <summary>
	/// 表の Order/Number の列から組の種類を作る。Number は組（対）の数
	/// </summary>
	private List<int> i_MakePairKinds( int stage )
	{
		COMMON.CommonPetData.DataLimitTime limit = COMMON.CommonPetData.getInstance().m_LimitTime;
		List<int>[] orders = { limit.m_HaipaiOrderA, limit.m_HaipaiOrderB, limit.m_HaipaiOrderC, limit.m_HaipaiOrderD, limit.m_HaipaiOrderE, limit.m_HaipaiOrderF,
			limit.m_HaipaiOrderWind, limit.m_HaipaiOrderWindSub, limit.m_HaipaiOrderSangen, limit.m_HaipaiOrderSangenSub,
			limit.m_HaipaiOrderSeazon, limit.m_HaipaiOrderSeazonSub, limit.m_HaipaiOrderFlower, limit.m_HaipaiOrderFlowerSub };
		List<int>[] numbers = { limit.m_HaipaiNumberA, limit.m_HaipaiNumberB, limit.m_HaipaiNumberC, limit.m_HaipaiNumberD, limit.m_HaipaiNumberE, limit.m_HaipaiNumberF,
			limit.m_HaipaiNumberWind, limit.m_HaipaiNumberWindSub, limit.m_HaipaiNumberSangen, limit.m_HaipaiNumberSangenSub,
			limit.m_HaipaiNumberSeazon, limit.m_HaipaiNumberSeazonSub, limit.m_HaipaiNumberFlower, limit.m_HaipaiNumberFlowerSub };
		// Group of each list above; a Sub list shares the group of the list before it, so WindSub
		// order 2 gives kind 62, as Wind order 2 would.
		int[] groups = { 0, 1, 2, 3, 4, 5, 6, 6, 7, 7, 8, 8, 9, 9 };

		List<int> kinds = new List<int>();
		for( int i = 0; i < orders.Length; i++ )
		{
			// Order 0 means the list is unused on this stage; otherwise Number gives how many
			// pairs of that kind. Example: A with order 3 and number 2 adds kind 3 twice, four
			// tiles in all.
			if( orders[i][stage] == 0 )
			{
				continue;
			}
			for( int n = 0; n < numbers[i][stage]; n++ )
			{
				kinds.Add( groups[i] * 10 + orders[i][stage] );
			}
		}
		return kinds;
	}

	// 前の牌を消して、このステージの牌を作って配る
	private void i_CreateBoard()
	{
		DestroyUsedObject();
		List<int> kinds = i_MakePairKinds( m_StageNumber );
		for( int i = 0; i < kinds.Count * 2; i++ )
		{
			PaiData pai = new PaiData();
			pai.m_Sprite = GameObject.Instantiate( m_TileBase ) as OTSprite;
			pai.m_Sprite.gameObject.name = "Tile" + i.ToString();
			pai.m_Sprite.transform.parent = this.transform;
			pai.m_Sprite.worldSize = PAI_SIZE;
			pai.m_isLive = true;
			m_PaiList.Add( pai );
		}
		i_Deal( m_PaiList, kinds );
	}

	// 残りの牌を、残りの枚数の並びに配り直す。種類は組ごとに残っているので、並べて2枚ごとに1組
	private void i_Shuffle()
	{
		List<PaiData> live = new List<PaiData>();
		List<int> rest = new List<int>();
		for( int i = 0; i < m_PaiList.Count; i++ )
		{
			if( m_PaiList[i].m_isLive )
			{
				live.Add( m_PaiList[i] );
				rest.Add( m_PaiList[i].m_Sprite.frameIndex );
			}
		}
		// Tiles are dealt and removed in same-kind pairs, so every kind is left an even number of
		// times; after sorting, every second entry stands for one pair. Example: 12, 12, 31, 31,
		// 31, 31 gives kinds 12, 31, 31.
		rest.Sort();
		List<int> kinds = new List<int>();
		for( int n = 0; n < rest.Count; n += 2 )
		{
			kinds.Add( rest[n] );
		}
		// The tiles change kind, so the selection and hint are dropped.
		m_SelectPai = null;
		m_HintCount = 0.0f;
		i_Deal( live, kinds );
	}

	/// <summary>
	/// 並べて、消せる順に組を置いていく（逆から見れば必ず全部消せる）。行き詰まったらやり直し
	/// </summary>
	private void i_Deal( List<PaiData> list, List<int> kinds )
	{
		// Layout sets layer, column and row, which i_isFreePai needs before any pair is placed.
		i_SetLayout( list );
		while( true )
		{
			for( int i = kinds.Count - 1; i > 0; i-- )
			{
				int j = m_Random.Next( i + 1 );
				int tmp = kinds[i];
				kinds[i] = kinds[j];
				kinds[j] = tmp;
			}
			bool isDealt = true;
			for( int n = 0; n < kinds.Count && isDealt; n++ )
			{
				// Each step gives one kind to two free tiles and marks them removed, so the next
				// step sees the board without them; the pairs, in the order given, are a removal
				// order that clears the board.
				List<PaiData> free = new List<PaiData>();
				for( int i = 0; i < list.Count; i++ )
				{
					if( list[i].m_isLive && i_isFreePai( list[i], list ) )
					{
						free.Add( list[i] );
					}
				}
				// Fewer than two free tiles while pairs remain means this try failed; all tiles
				// are made live again and a new shuffle is tried.
				if( free.Count < 2 )
				{
					isDealt = false;
					break;
				}
				int a = m_Random.Next( free.Count );
				// b is never a: with 4 free tiles and a = 3, Next(3) gives 0 to 2 and b = (4 to 6)
				// % 4 = 0 to 2.
				int b = ( a + 1 + m_Random.Next( free.Count - 1 ) ) % free.Count;
				free[a].m_Sprite.frameIndex = kinds[n];
				free[b].m_Sprite.frameIndex = kinds[n];
				free[a].m_isLive = false;
				free[b].m_isLive = false;
			}
			for( int i = 0; i < list.Count; i++ )
			{
				list[i].m_isLive = true;
			}
			if( isDealt )
			{
				break;
			}
		}
		i_SetBoardVisible();
		i_UpdatePaiColor();
	}

	/// <summary>
	/// 枚数に合わせた並び：行数は12枚ごとに1行。下の段を埋めてから、一つ上の段（両端が1列狭い）へ
	/// </summary>
	private void i_SetLayout( List<PaiData> list )
	{
		// Rows are the tile count divided by 12, rounded up; since a row holds 12 over three
		// layers, every tile gets a place. Example: 24 tiles make 2 rows, 12 on layer 0, 8 on
		// layer 1 and 4 on layer 2.
		int rows = ( list.Count + 11 ) / 12;
		int index = 0;
		for( int layer = 0; layer < BOARD_LAYERS; layer++ )
		{
			for( int row = 0; row < rows; row++ )
			{
				// Layer 0 uses columns 0 to 5, layer 1 columns 1 to 4, layer 2 columns 2 to 3.
				for( int col = layer; col < BOARD_COLS - layer; col++ )
				{
					if( index >= list.Count )
					{
						return;
					}
					PaiData pai = list[index++];
					pai.m_Layer = layer;
					pai.m_Col = col;
					pai.m_Row = row;
					// Columns are centred on x = 0 and rows on BOARD_Y: with 2 rows, column 0, row
					// 0, layer 0 sits at (-160, 60); column 1, row 0, layer 1 at (-99, 64).
					pai.m_Sprite.worldPosition = new Vector2( ( col - ( BOARD_COLS - 1 ) / 2.0f ) * PAI_W,
						BOARD_Y + ( ( rows - 1 ) / 2.0f - row ) * PAI_H ) + PAI_LAYER_OFFSET * layer;
				}
			}
		}
	}

	// 盤（牌、時間、ボタン）の表示
	private void i_SetBoardVisible()
	{
		for( int i = 0; i < m_PaiList.Count; i++ )
		{
			m_PaiList[i].m_Sprite.visible = m_isBoardVisible && m_PaiList[i].m_isLive;
		}
		m_TimeTitleText.visible = m_isBoardVisible;
		m_TimeText.visible = m_isBoardVisible;
		m_PaiRestTitleText.visible = m_isBoardVisible;
		m_PaiRestText.visible = m_isBoardVisible;
		m_StopButton.visible = m_isBoardVisible;
		for( int n = 0; n < m_ItemButton.Length; n++ )
		{
			m_ItemButton[n].visible = m_isBoardVisible;
			m_ItemNumText[n].visible = m_isBoardVisible;
		}
	}
}
