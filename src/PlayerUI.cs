/*
 * Keeps the top player bar in step with Global every frame. It runs two separate frame-counted
 * animations: a vertical slide that shows or hides the bar, and a blinking board that rises from
 * the heart. A static reference set in Awake gives other code access, and SetVisible starts the
 * slide. The Touch methods share one check that ignores input while the bar is hidden, sliding or
 * locked.
 */
using UnityEngine;
using Utility;

/// <summary>
/// 画面上のプレイヤーバー。ライフと回復時間、点棒、所持金を毎フレーム Global から表示し、
/// ライフチャージ、ショップ、通帳、広告のボタンを持つ。MainManager.Start で一度だけ作られる。
/// </summary>
public class PlayerUI : MonoBehaviour
{
	[SerializeField] private OTSprite		m_HeartIcon;
	[SerializeField] private OTTextSprite	m_HeartNumText;			// ライフの数
	[SerializeField] private OTTextSprite	m_RecoveryTimeText;		// 次の回復までの時間
	[SerializeField] private OTSprite		m_CoinIcon;				// 点棒。CoinSamons のコインが飛んでくる先
	[SerializeField] private OTTextSprite	m_CoinNumText;			// 点棒の数
	[SerializeField] private OTSprite		m_MoneyIcon;			// 通帳へ
	[SerializeField] private OTTextSprite	m_MoneyText;			// 所持金

	[SerializeField] private OTSprite		m_ChargeButton;			// ライフのチャージ
	[SerializeField] private OTSprite		m_CoinChargeButton;		// ショップ
	[SerializeField] private OTSprite		m_AdsButton;			// 広告を見て点棒１枚

	[SerializeField] private OTSprite		m_BlinkBoard;			// ライフを使った時にハートから点滅しながら上がる板

	private const float	HIDE_POS_Y			= 200.0f;	// 隠れている時に上へずらす量
	private const float	SLIDE_SPEED			= 20.0f;	// スライドで 1カウントに動く量（62.5で1秒）
	private const float	HEART_ACTION_COUNT	= 40.0f;	// ハート演出の長さ（62.5で1秒）

	/// <summary>
	/// This is set in Awake, so GetInstanse returns null until a PlayerUI has woken. The latest one
	/// to wake replaces any earlier one.
	/// </summary>
	private static PlayerUI	s_Instance;

	private OTSprite[]	m_BarSprites;
	private Vector2		m_BasePos;
	private Vector2		m_BlinkBoardBasePos;
	private bool		m_isVisible = true;
	private bool		m_isForceLock;
	private int			m_SlideSequence;
	private int			m_HeartSequence;
	private float		m_HeartActionCount;

	public static PlayerUI GetInstanse()
	{
		return s_Instance;
	}

	// 最初の挙動
	private void Awake()
	{
		s_Instance = this;

		// Only these ten sprites are shown and hidden with the bar; the blink board is handled
		// separately.
		m_BarSprites = new OTSprite[]{ m_HeartIcon, m_HeartNumText, m_RecoveryTimeText, m_CoinIcon, m_CoinNumText,
			m_MoneyIcon, m_MoneyText, m_ChargeButton, m_CoinChargeButton, m_AdsButton };

		// The base position is the shown position; the hidden position is HIDE_POS_Y above it.
		m_BasePos = this.transform.localPosition;
		m_BlinkBoardBasePos = m_BlinkBoard.position;
		SetBlinkBoardHidePositon();
	}

	private void Update()
	{
		// 毎回書き換える
		m_HeartNumText.text = Global.GetInstance().m_HeartNum.ToString();
		m_RecoveryTimeText.text = Global.GetInstance().NextRecoveryTimeText();
		m_CoinNumText.text = Global.GetInstance().m_CoinNum.ToString();
		m_MoneyText.text = StringsUtility.ChangeCurrency( Global.GetInstance().m_HaveMoney );

		switch( m_SlideSequence )
		{
		case 0:
			break;

		// 表示位置か隠れる位置までスライド
		case 10:
			Vector2 target = i_GetTargetPos();
			// The bar moves SLIDE_SPEED × 62.5 = 1250 units per second, so a 200-unit slide takes
			// about 0.16 s.
			this.transform.localPosition = Vector2.MoveTowards( this.transform.localPosition, target, SLIDE_SPEED * Time.deltaTime * 62.5f );
			// MoveTowards lands exactly on the target, so this equality ends the slide. Only then
			// are the sprites hidden when the bar is hiding.
			if( (Vector2)this.transform.localPosition == target )
			{
				i_SetBarSpritesVisible( m_isVisible );
				m_SlideSequence = 0;
			}
			break;
		}

		switch( m_HeartSequence )
		{
		case 0:
			break;

		// ハートから点滅しながら上がっていく
		case 10:
			m_HeartActionCount += Time.deltaTime * 62.5f;
			// The board toggles every 5 counts (0.08 s) and rises one unit per count. Over 40
			// counts (0.64 s) it goes through eight blink phases and climbs 40 units before it is
			// reset.
			m_BlinkBoard.visible = ( (int)( m_HeartActionCount / 5.0f ) % 2 == 0 );
			m_BlinkBoard.position = m_BlinkBoardBasePos + new Vector2( 0.0f, m_HeartActionCount );
			if( m_HeartActionCount >= HEART_ACTION_COUNT )
			{
				SetBlinkBoardHidePositon();
			}
			break;
		}
	}

	public OTSprite GetCoinSprite()
	{
		return m_CoinIcon;
	}

	/// <summary>
	/// バーを出す／隠す。isSlide が true ならスライドして、false ならその場で切り替える。
	/// 隠れている間とスライド中はボタンが反応しない
	/// </summary>
	public void SetVisible( bool isVisible, bool isSlide )
	{
		m_isVisible = isVisible;

		if( isSlide )
		{
			// 出す時は先に見せてからスライド、隠す時はスライドし終わってから消す
			if( isVisible )
			{
				i_SetBarSpritesVisible( true );
			}
			m_SlideSequence = 10;
		}
		else
		{
			// Without sliding, position and visibility change in the same frame, and any running
			// slide is cancelled.
			this.transform.localPosition = i_GetTargetPos();
			i_SetBarSpritesVisible( isVisible );
			m_SlideSequence = 0;
		}
	}

	// ライフを使った時の演出
	public void SetHeartIconActionStart()
	{
		m_HeartActionCount = 0.0f;
		m_HeartSequence = 10;
	}

	// 演出を始めていなければすぐに true
	public bool isEndHeartIconAction()
	{
		// This also turns true after SetBlinkBoardHidePositon, which ends the animation early.
		return ( m_HeartSequence == 0 );
	}

	// 点滅する板を元の位置に戻して隠す
	public void SetBlinkBoardHidePositon()
	{
		m_BlinkBoard.position = m_BlinkBoardBasePos;
		m_BlinkBoard.visible = false;
		m_HeartSequence = 0;
	}

	public void SetForceLockFlag( bool isLock )
	{
		m_isForceLock = isLock;
	}

	public bool TouchChargeButton()
	{
		return i_TouchButton( m_ChargeButton );
	}

	public bool TouchCoinChargeButton()
	{
		return i_TouchButton( m_CoinChargeButton );
	}

	public bool TouchMoneyIconButton()
	{
		return i_TouchButton( m_MoneyIcon );
	}

	public bool TouchAdsButton()
	{
		return i_TouchButton( m_AdsButton );
	}

	private Vector2 i_GetTargetPos()
	{
		return m_isVisible ? m_BasePos : m_BasePos + new Vector2( 0.0f, HIDE_POS_Y );
	}

	private void i_SetBarSpritesVisible( bool isVisible )
	{
		for( int i = 0; i < m_BarSprites.Length; i++ )
		{
			m_BarSprites[ i ].visible = isVisible;
		}
	}

	/// <summary>
	/// 離した瞬間にボタンの上なら true。隠れている時、スライド中、ロック中は反応しない
	/// </summary>
	private bool i_TouchButton( OTSprite button )
	{
		// m_isVisible changes as soon as SetVisible is called, so while the bar slides in, the
		// m_SlideSequence check is what keeps the buttons inactive. Each refused call also clears
		// any touch tint.
		if( !m_isVisible || m_SlideSequence != 0 || m_isForceLock )
		{
			button.tintColor = Consts.DEFAULT_COLOR;
			return false;
		}

		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, button ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				button.tintColor = Consts.TOUCH_COLOR;
			}

			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				Singleton<AudioManager>.instance.playSe2( "TOUCH_YES" );
				button.tintColor = Consts.DEFAULT_COLOR;

				return true;
			}
		}
		else
		{
			button.tintColor = Consts.DEFAULT_COLOR;
		}

		return false;
	}
}
