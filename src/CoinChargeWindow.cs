/*
 * Drives a shop window with a row of coin-pack buttons and a row of item-pack buttons inside a
 * scrollable, clipped list. Awake records each button's base height, works out how far the list
 * can scroll and fills in the amount and price labels. Update then steps through a sequence: grow
 * the window, handle scrolling and taps, wait on the purchase manager, grant coins or items on
 * success, and shrink the window. Scrolling and tapping share m_ScroolLock, which stays true until
 * a press is dragged past a small threshold. A press that barely moves therefore counts as a tap,
 * and a real drag never buys anything. isEndAction reports when the window has fully closed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinChargeWindow : WindowAttachment
{
	[SerializeField]
	private OTTextSprite	m_WindowText;
	[SerializeField]
	private OTSprite		m_BackButton;
	[SerializeField]
	private OTSprite[]		m_ChargeButton = new OTSprite[5];
	[SerializeField]
	private OTTextSprite[]	m_ChargeButtonText = new OTTextSprite[5];
	[SerializeField]
	private OTSprite[]		m_ChargeButtonValueType = new OTSprite[5];
	[SerializeField]
	private ALTDynamicFont[]	m_ChargeVelueText = new ALTDynamicFont[5];
	[SerializeField]
	private ScroolBar		m_ScroolBar;

	[SerializeField]
	private OTSprite[]		m_ItemChargeButton = new OTSprite[5];
	[SerializeField]
	private ALTDynamicFont[]	m_ItemChargeButtonValueText = new ALTDynamicFont[5];

	[SerializeField]
	private OTClippingAreaSprite	m_AreaSprite;

	/// <summary>
	/// Index of the button that started the current purchase; it is read back after success to pick
	/// the reward, then reset to 0.
	/// </summary>
	private int		m_ChargeIDIndex;

	/// <summary>
	/// Step of the Update sequence: 0 grows the window, 5 is interactive, 100/110 handle a coin
	/// purchase, 200/210 an item purchase, 2999 shrinks the window and 3000 is finished.
	/// </summary>
	private int		m_Sequense;
	/// <summary>
	/// Coin amount per coin button; ADD_CHARGEs_OMAKE holds the bonus added on top at the same
	/// index, for the label, the grant and the analytics text. Example: index 3 shows "1000 + 150"
	/// and grants 1150.
	/// </summary>
	private int[]	ADD_CHARGEs			= new int[]{ 100, 200, 400, 1000, 2000};
	private int[]	ADD_CHARGEs_OMAKE	= new int[]{   0,  10,  40,  150,  500 };
	/// <summary>
	/// Fallback price numbers for the item buttons, shown only when the purchase manager's price
	/// list is missing or too short.
	/// </summary>
	private int[]	ADD_ITEM_CHARGEs	= new int[]{ 240,  240, 240, 240,  240, };

	private float	SCROOL_DIST;
	private float	m_NowScroolDist;

	private IAPManager	m_IAPManager;
	/// <summary>
	/// Number of coin buttons. Item buttons follow them in the purchase manager's numbering, so
	/// item i is product m_CHIP_CHARGE_MAX + i.
	/// </summary>
	private int			m_CHIP_CHARGE_MAX;

	/// <summary>
	/// Fallback price strings for the coin buttons, used under the same condition as
	/// ADD_ITEM_CHARGEs.
	/// </summary>
	private string[] gold = new string[]{"240","480","960","2,300","4,800"};
	/// <summary>
	/// スクロールの基本位置
	/// </summary>
	private List<float> m_ChargeButtonBasePos = new List<float>();
	/// <summary>
	/// Scrolling sets each button to its base y plus ScroolDistance rather than moving it step by
	/// step, so positions cannot drift over many frames.
	/// </summary>
	private List<float> m_ItemChargeButtonBasePos = new List<float>();

	/// <summary>
	/// When true at Awake, the window opens already scrolled toward the first item button; Awake
	/// clears it, so one request affects one opening.
	/// </summary>
	public static bool m_isFirstItem = false;

	/// <summary>
	/// スクロールステート管理
	/// </summary>
	public enum eSCROOL_STATE
	{
		eNONE = 0,
		ePUSHING,	//スクロール中
		eRELEASE,	//離して滑ってるとき
		eTIT_CATCH,	//タイトルやレバーをつかんでいるとき
		eRANGE_OVER_RELEASE,	//限界いっぱいいっぱいで離されたとき
	}

	private eSCROOL_STATE m_scroolStatePrev;
	private eSCROOL_STATE m_scroolState;

	/// <summary>
	/// スクロール情報
	/// </summary>
	Vector2 m_TouchSpot;			//現在タッチしているポイント
	float	ScroolDistance;			//現在のスクロール距離
	/// <summary>
	/// 0 or less means the list fits and ScroolCheck returns at once.
	/// </summary>
	float	ScroolOverLimit;		//上下切れ切れのスクロール範囲
	const float	SCROOL_OVER_DOWN_LIMIT		= -10f;	//下切れ限界
	const float SCROOL_RUNOFF_OVER_LIMIT	= 10f;	//上切れ限界
	const float SCROOL_OVER_RETURN_FRAME	= 5f;	//切れ引っ張りフレーム
	float	m_ScroolCount;				//アニメーション用カウンタ
	float	m_ScroolStep;				//スクロールの減速する値
	/// <summary>
	/// True while the current press has not been dragged far enough to scroll; the two list-button
	/// touch methods report taps only while it is true.
	/// </summary>
	bool	m_ScroolLock;				//スクロールロック
	bool	m_isTitCatch;				//タイトルをつかんでいる
	const float	SCROOL_NO_MOVE_LIMIT	= 10f;	//上下に移動する距離


	void Awake()
	{
		m_IAPManager	= IAPManager.GetInstance();
		m_CHIP_CHARGE_MAX = m_ChargeButton.Length;


		m_ScroolBar.InitializeBaseData();

		// Must run before the first-item scroll below, which needs the base positions and
		// ScroolOverLimit this sets.
		i_ScroolInitialize();

		//一回目のみ行う
		if(m_isFirstItem == true)
		{
			m_isFirstItem = false;

			//ひとつ目のアイテムチャージが見えない時はスクロールさせる
			float tMove = ( m_ChargeButton[0].worldPosition.y + m_ChargeButton[0].worldSize.y / 2 ) -
				( m_ItemChargeButton[0].worldPosition.y + m_ItemChargeButton[0].worldSize.y / 2 );

			//移動距離を越えない
			ScroolDistance = Mathf.Clamp( tMove, 0, ScroolOverLimit );
			// tMove is the gap between the tops of the first coin button and the first item
			// button, so applying it lifts the first item button toward where the first coin
			// button was, clamped to the scroll range. Example: tops at 300 and 100 with a limit
			// of 150 give a distance of 150.
			i_ItemPositionScrool();
		}


		BaseSizeSet();
		WindowMinimumSizeSet();

		i_ValueTextSetting();

		m_AreaSprite.clipLayer	= 9;
	}

	/// <summary>
	/// Amount labels take a " + bonus" suffix only when the bonus is positive, so index 0 shows
	/// just "100". Price labels come from the purchase manager's list, coin prices first, when it
	/// has an entry for every button.
	/// </summary>
	void i_ValueTextSetting()
	{

		for(int i = 0; i < m_ChargeButtonText.Length; i++)
		{
			m_ChargeButtonText[i].text = ADD_CHARGEs[ i ].ToString();
			if( ADD_CHARGEs_OMAKE[i] > 0){
				m_ChargeButtonText[ i ].text += " + " + ADD_CHARGEs_OMAKE[ i ].ToString();
			}

			m_ChargeButtonText[ i ].text += "";
		}

		List<string>	purchaseList = m_IAPManager.m_PurchaseValues;
		// With five buttons of each kind the list needs at least 10 entries; item prices start at
		// index m_CHIP_CHARGE_MAX.
		if((purchaseList != null)
		&&(purchaseList.Count >= m_ChargeButton.Length + m_ItemChargeButton.Length ) )
		{
			for(int i = 0; i < m_ChargeButtonText.Length; i++)
			{

				m_ChargeVelueText[ i ].text = purchaseList[ i ];
			}

			for(int i = 0; i < m_ItemChargeButtonValueText.Length; i++)
			{
				m_ItemChargeButtonValueText[ i ].text = purchaseList[ m_CHIP_CHARGE_MAX + i ];
			}
		}
		else
		{
			for( int i = 0; i < m_ChargeButtonText.Length; i++)
			{
				m_ChargeVelueText[i].text = "\\" + gold[i];
			}
			for(int i = 0; i < m_ItemChargeButtonValueText.Length; i++)
			{
				m_ItemChargeButtonValueText[ i ].text = "\\" + ADD_ITEM_CHARGEs[ i ];
			}
		}
	}


	void Update()
	{
		i_ExecUpdate();
	}


	/// <summary>
	/// SCROOL_DIST is how far the bottom of the last item button sits below the bottom of the clip
	/// area, so scrolling that far brings it into view. Example: an area bottom of -200 and a
	/// button bottom of -450 give 250.
	/// </summary>
	void i_ScroolInitialize()
	{
		float tcoinBottom = m_ItemChargeButton[ (m_ItemChargeButton.Length - 1) ].worldPosition.y - m_ItemChargeButton[ (m_ItemChargeButton.Length - 1) ].worldSize.y / 2;
		float tareaBottom = m_AreaSprite.worldPosition.y - m_AreaSprite.worldSize.y / 2;

		//スクロール距離を求める
		SCROOL_DIST = tareaBottom - tcoinBottom;
		ScroolOverLimit = SCROOL_DIST;

		//座標を初期化
		for(int i = 0; i < m_ChargeButton.Length; i++)
		{
			m_ChargeButtonBasePos.Add( m_ChargeButton[ i ].worldPosition.y );
		}
		for(int i = 0; i < m_ItemChargeButton.Length; i++)
		{
			m_ItemChargeButtonBasePos.Add( m_ItemChargeButton[ i ].worldPosition.y );
		}

		m_ScroolLock = true;
	}

	/// <summary>
	/// スクロールステートを変更する
	/// </summary>
	/// <param name="changeState">新しいステート</param>
	void i_ChangeScroolState( eSCROOL_STATE changeState)
	{
		m_scroolStatePrev	= m_scroolState;
		m_scroolState		= changeState;
	}


	void i_ItemPositionScrool()
	{
		float tmove = ScroolDistance;	//チャージボタン移動幅

		for(int i = 0; i < m_ChargeButton.Length; i++)
		{
			m_ChargeButton[ i ].worldPosition = new Vector2( m_ChargeButton[i].worldPosition.x, m_ChargeButtonBasePos[i] + tmove );
		}
		for(int i = 0; i < m_ItemChargeButton.Length; i++)
		{
			m_ItemChargeButton[ i ].worldPosition = new Vector2( m_ItemChargeButton[i].worldPosition.x, m_ItemChargeButtonBasePos[i] + tmove );
		}
	}




	//スクロールしてボタンの幅を調整する
	public void ScroolCheck()
	{
		if(ScroolOverLimit <= 0) {	//スクロール必要なし
			return;
		}

		switch( m_scroolState )
		{
		case eSCROOL_STATE.eNONE:

			// Idle resets the lock every frame, so each new press starts as a possible tap.
			m_ScroolLock	= true;

			if( Input.GetMouseButtonDown( 0 ) ) {

				Vector2	touchPos = OT.view.mouseWorldPosition;

				if( m_ScroolBar.isTouchScroolTit( touchPos ) ) {
					m_ScroolBar.StartAugumentTit();
					m_isTitCatch	= true;
					i_ChangeScroolState( eSCROOL_STATE.eTIT_CATCH );
				}
				else {
					m_TouchSpot = touchPos;	//タッチしている位置
					i_ChangeScroolState( eSCROOL_STATE.ePUSHING );
				}
			}

			break;

		//タイトルをつかんでスクロールさせる
		case eSCROOL_STATE.eTIT_CATCH:

			float	titslidePos = m_ScroolBar.SetTitScroolPosition( OT.view.mouseWorldPosition );

			// The handle reports a 0-1 slide rate, which maps directly onto the list; for example,
			// rate 0.5 with a limit of 250 gives 125.
			ScroolDistance = ScroolOverLimit * titslidePos;
			i_ItemPositionScrool();

			if( Input.GetMouseButtonUp( 0 ) ) {
				m_ScroolBar.StartContructTit();
				m_isTitCatch	= false;
				i_ChangeScroolState( eSCROOL_STATE.eNONE );
			}
			break;

		//スクロールしている
		case eSCROOL_STATE.ePUSHING:
			if( Input.GetMouseButtonDown( 0 ) ) {

				m_TouchSpot = OT.view.mouseWorldPosition;	//タッチしている位置
				// Returning here skips the bar update at the bottom for this frame.
				return;
			}
			else if( Input.GetMouseButtonUp( 0 ) ) {
				//ロックしている時は下級処理を行わないで終了
				if(m_ScroolLock == true) {
					i_ChangeScroolState( eSCROOL_STATE.eNONE );
				}
				else if( ScroolDistance < 0 ) {
					// An overshoot past the bottom springs back in SCROOL_OVER_RETURN_FRAME equal
					// steps. Example: a release at -8 gives a step of 1.6, reaching 0 after 5
					// frames.
					m_ScroolStep = Mathf.Abs(ScroolDistance / SCROOL_OVER_RETURN_FRAME);
					m_ScroolCount	= 0;
					i_ChangeScroolState( eSCROOL_STATE.eRANGE_OVER_RELEASE);
				}
				else if( ScroolDistance > ScroolOverLimit ) {
					
					// The top end works the same way: a release at the limit plus 10 gives a step
					// of -2 per frame.
					m_ScroolStep = -Mathf.Abs((ScroolDistance - ScroolOverLimit ) / SCROOL_OVER_RETURN_FRAME);
					m_ScroolCount	= 0;
					i_ChangeScroolState( eSCROOL_STATE.eRANGE_OVER_RELEASE);

				}
				else {
					//上下に何もしていない
					Vector2 tPos = OT.view.mouseWorldPosition;

					// m_TouchSpot is updated on every drag frame, so this is the pointer's
					// movement over the last frame, used as the fling speed.
					m_ScroolStep = tPos.y - m_TouchSpot.y;
					i_ChangeScroolState( eSCROOL_STATE.eRELEASE );
				}
			}
			else {
				if( Input.GetMouseButton(0) ) {

					//スクロールロック中は動かせない
					if( m_ScroolLock == true) {
						//一定以上上下に持ってかれたら解除
						Vector2	tPos = OT.view.mouseWorldPosition;
						// Moving 10 units or more from the press point turns the press into a
						// drag, after which the touch methods stop reporting taps.
						if( Mathf.Abs( m_TouchSpot.y - tPos.y ) >= SCROOL_NO_MOVE_LIMIT ) {
							m_ScroolLock = false;
						}
					}
					else {
						//現在位置を取得する
						Vector2 tPos = OT.view.mouseWorldPosition;
						//スクロール
						ScroolDistance += (tPos.y - m_TouchSpot.y);

						// During a drag the list may pull up to 10 units past either end, which
						// the spring-back on release then undoes.
						ScroolDistance = Mathf.Clamp( ScroolDistance, SCROOL_OVER_DOWN_LIMIT, ScroolOverLimit + SCROOL_RUNOFF_OVER_LIMIT );


						//タッチしている位置を現在位置と代入
						m_TouchSpot = tPos;

						i_ItemPositionScrool();
					}
				}
			}

			break;

		//スクロール値を常に減速中
		case eSCROOL_STATE.eRELEASE:
			
			//上下に移動させる
			ScroolDistance += m_ScroolStep;

			//最下層
			if(ScroolDistance <= 0)
			{
				ScroolDistance = 0;
				i_ItemPositionScrool();
				i_ChangeScroolState( eSCROOL_STATE.eNONE );
			}
			else if( ScroolDistance >= ScroolOverLimit )
			{
				ScroolDistance = ScroolOverLimit;
				i_ItemPositionScrool();
				i_ChangeScroolState( eSCROOL_STATE.eNONE );
			}

			// The speed decays by a factor of 1.01 per frame; a fling of 20 falls to 1 or below
			// after about 301 frames, which ends the coast.
			i_ItemPositionScrool();

			//速度を減速
			m_ScroolStep /= 1.01f;

			//速度が弱くなったら終了
			if( Mathf.Abs(m_ScroolStep) <= 1 ) {
				i_ChangeScroolState( eSCROOL_STATE.eNONE );
			}

			//スクロール中に指を押さえたら操作を受け付ける
			if( Input.GetMouseButtonDown(0) == true) {
				// A press during coasting catches the list and resumes dragging from the new
				// point.
				m_TouchSpot = OT.view.mouseWorldPosition;
				i_ChangeScroolState( eSCROOL_STATE.ePUSHING );
			}

			break;

		//スクロール限界点でのスクロールを戻す
		case eSCROOL_STATE.eRANGE_OVER_RELEASE:

			m_ScroolCount++;
			ScroolDistance += m_ScroolStep;

			i_ItemPositionScrool();

			if( m_ScroolCount >= SCROOL_OVER_RETURN_FRAME ) {
				i_ChangeScroolState( eSCROOL_STATE.eNONE );
			}

			//スクロール中に指を押さえたら操作を受け付ける
			if(Input.GetMouseButtonDown(0) == true) {
				m_TouchSpot = OT.view.mouseWorldPosition;
				i_ChangeScroolState( eSCROOL_STATE.ePUSHING );
			}
			break;
		}

		// This line is reached only when ScroolOverLimit is above 0, so the division is defined;
		// the rate can leave 0-1 during an overshoot.
		m_ScroolBar.SetBarPositionRate( ScroolDistance/ScroolOverLimit);

	}


	/// <summary>
	/// Only logs the scroll limit.
	/// </summary>
	public void StartItemPosition()
	{
		Debug.Log( "ScroolOverLimit:" + ScroolOverLimit.ToString() );
	}

	void i_ExecUpdate()
	{

		switch( m_Sequense )
		{
		case 0:
			if( WindowAugMent() )
			{
				m_Sequense = 5;
			}

			break;

		case 5:

			// ScroolCheck runs before the tap checks, so a release that ends a drag is seen with
			// the lock already cleared and buys nothing.
			ScroolCheck();

			int num = TouchCoinChargeButton();
			if(num != -1)
			{
				m_ChargeIDIndex = num;
				m_IAPManager.BuyPurchase( num );
				m_Sequense = 100;
				return;
			}

			num = TouchItemChargeButton();
			if(num != -1)
			{
				m_ChargeIDIndex = num;
				// Item buttons map to the products after the coin buttons; for example, item 2
				// with five coin buttons is product 7.
				m_IAPManager.BuyPurchase(  (m_CHIP_CHARGE_MAX + num ) );

				m_Sequense = 200;
				return;
			}

			if(TouchBackButton() == true)
			{
				m_Sequense = 2999;
			}

			break;

		case 100:
			// The manager is polled every frame until it finishes; an unsuccessful purchase
			// returns to step 5 with nothing granted.
			if( m_IAPManager.isProgressPurchase() == false)
			{
				if( m_IAPManager.isSuccessPurchase() == true)
				{
					m_Sequense = 110;
				}
				else
				{
					m_Sequense = 5;
				}
				
			}

			break;

		case 110:

			// Grants the amount plus the bonus for the tapped button; for example, index 4 grants
			// 2500.
			Global.GetInstance().AddCoin(true,ADD_CHARGEs[ m_ChargeIDIndex ] + ADD_CHARGEs_OMAKE[m_ChargeIDIndex]);

			AnalyticsManager.GetInstance().m_GAManager.PostMessage( GAManager.ePostMessageType.ePOST_CHARGE_INFO, "点棒" + ADD_CHARGEs[m_ChargeIDIndex].ToString() + " + オマケ" +  ADD_CHARGEs_OMAKE[m_ChargeIDIndex].ToString() );


			m_ChargeIDIndex = 0;
			m_Sequense = 2999;

			break;

		case 200:
			if( m_IAPManager.isProgressPurchase() == false)
			{
				if( m_IAPManager.isSuccessPurchase() == true)
				{
					m_Sequense = 210;
				}
				else
				{
					m_Sequense = 5;
				}
				
			}

			break;

		case 210:

			// Item index 0 grants one each of four items; indexes 1-4 grant four of a single item,
			// and any other index falls back to four of the last one.
			int ChargeNum = 1;
			switch( m_ChargeIDIndex )
			{
			case 0:
				Global.GetInstance().AddChargeItem( Consts.eCHARGE_ITEMs.eMASK, 		ChargeNum);
				Global.GetInstance().AddChargeItem( Consts.eCHARGE_ITEMs.eHINT, 		ChargeNum);
				Global.GetInstance().AddChargeItem( Consts.eCHARGE_ITEMs.eSHUFFLE, 	ChargeNum);
				Global.GetInstance().AddChargeItem( Consts.eCHARGE_ITEMs.eBOMB, 		ChargeNum);
				AnalyticsManager.GetInstance().m_GAManager.PostMessage( GAManager.ePostMessageType.ePOST_CHARGE_INFO, "マスク ヒント シャッフル ボム 各1個" );

				break;
			
			case 1:
				Global.GetInstance().AddChargeItem( Consts.eCHARGE_ITEMs.eMASK, ChargeNum*4 );
				AnalyticsManager.GetInstance().m_GAManager.PostMessage( GAManager.ePostMessageType.ePOST_CHARGE_INFO, "マスク 4個" );
				break;
			
			case 2:
				Global.GetInstance().AddChargeItem( Consts.eCHARGE_ITEMs.eHINT, ChargeNum*4 );
				AnalyticsManager.GetInstance().m_GAManager.PostMessage( GAManager.ePostMessageType.ePOST_CHARGE_INFO, "ヒント 4個" );
				break;

			case 3:
				Global.GetInstance().AddChargeItem( Consts.eCHARGE_ITEMs.eSHUFFLE, ChargeNum*4 );
				AnalyticsManager.GetInstance().m_GAManager.PostMessage( GAManager.ePostMessageType.ePOST_CHARGE_INFO, "シャッフル 4個" );
				break;

			case 4:
				Global.GetInstance().AddChargeItem( Consts.eCHARGE_ITEMs.eBOMB, ChargeNum*4 );
				AnalyticsManager.GetInstance().m_GAManager.PostMessage( GAManager.ePostMessageType.ePOST_CHARGE_INFO, "ボム 4個" );
				break;

			default:
				Global.GetInstance().AddChargeItem( Consts.eCHARGE_ITEMs.eBOMB, ChargeNum*4 );
				AnalyticsManager.GetInstance().m_GAManager.PostMessage( GAManager.ePostMessageType.ePOST_CHARGE_INFO, "ボム 4個" );
				break;

			}

			m_ChargeIDIndex = 0;
			m_Sequense = 2999;

			break;



		case 2999:

			if( WindowContract() )
			{
				m_AreaSprite.clipLayer = -1;	//クリップ無効化

				m_Sequense = 3000;
			}

			break;

		case 3000:
			break;

		}

	}


	public bool isEndAction()
	{
		return (m_Sequense == 3000);
	}

	/// <summary>
	/// Returns the index of the coin button under the pointer on the frame the press is released,
	/// or -1. While a drag has cleared the lock it only resets the tints. Presses outside the clip
	/// area are ignored, so buttons scrolled out of view cannot be hit.
	/// </summary>
	public int TouchCoinChargeButton()
	{

		if(m_ScroolLock == false)
		{
			for(int i = 0; i < m_ChargeButton.Length; i++)
			{
				m_ChargeButton[ i ].tintColor = Consts.DEFAULT_COLOR;
				m_ChargeButtonValueType[ i ].tintColor = Consts.DEFAULT_COLOR;
			}

			return -1;
		}

		//タッチ管理
		Vector2 tWorldPos = OT.view.mouseWorldPosition;

		//エリア内かどうか調べる
		if( !Utility.JudgementUtility.JudgementPointToSprite( tWorldPos, m_AreaSprite ) )
		{
			return -1;
		}


		int resultNum = -1;

		for(int i = 0; i < m_ChargeButton.Length; i++)
		{

			if( Utility.JudgementUtility.JudgementPointToSprite( tWorldPos, m_ChargeButton[ i ] ) )
			{
				if( Input.GetMouseButton(0) ) {
					m_ChargeButton[ i ].tintColor = Consts.TOUCH_COLOR;
					m_ChargeButtonValueType[ i ].tintColor = Consts.DEFAULT_COLOR;
				}
				if( Input.GetMouseButtonUp(0) )
				{
					m_ChargeButton[ i ].tintColor = Consts.DEFAULT_COLOR;
					m_ChargeButtonValueType[ i ].tintColor = Consts.DEFAULT_COLOR;
					resultNum = i;
				}
			}
			else
			{
				m_ChargeButton[ i ].tintColor = Consts.DEFAULT_COLOR;
				m_ChargeButtonValueType[ i ].tintColor = Consts.DEFAULT_COLOR;
			}
		}

		return resultNum;
	}

	/// <summary>
	/// Follows the same rules as TouchCoinChargeButton, for the item buttons.
	/// </summary>
	public int TouchItemChargeButton()
	{

		//タッチ管理
		Vector2 tWorldPos = OT.view.mouseWorldPosition;

		if(m_ScroolLock == false)
		{
			for(int i = 0; i < m_ItemChargeButton.Length; i++)
			{
				m_ItemChargeButton[ i ].tintColor = Consts.DEFAULT_COLOR;
			}

			return -1;
		}


		//エリア内かどうか調べる
		if( !Utility.JudgementUtility.JudgementPointToSprite( tWorldPos, m_AreaSprite ) )
		{
			return -1;
		}


		int resultNum = -1;

		for(int i = 0; i < m_ItemChargeButton.Length; i++)
		{
			if( Utility.JudgementUtility.JudgementPointToSprite( tWorldPos, m_ItemChargeButton[ i ] ) )
			{
				if( Input.GetMouseButton(0) ) {
					m_ItemChargeButton[ i ].tintColor = Consts.TOUCH_COLOR;
				}
				if( Input.GetMouseButtonUp(0) )
				{
					m_ItemChargeButton[ i ].tintColor = Consts.DEFAULT_COLOR;
					resultNum = i;
				}
			}
			else
			{
				m_ItemChargeButton[ i ].tintColor = Consts.DEFAULT_COLOR;
			}
		}
		return resultNum;
	}
				
	/// <summary>
	/// Returns true on the release frame over the back button, after playing a sound. Unlike the
	/// list buttons, it ignores the scroll lock and the clip area.
	/// </summary>
	public bool TouchBackButton()
	{

		//タッチ管理
		Vector2 tWorldPos = OT.view.mouseWorldPosition;

		if( Utility.JudgementUtility.JudgementPointToSprite( tWorldPos, m_BackButton ) )
		{
			if( Input.GetMouseButton(0) ) {
				m_BackButton.tintColor = Consts.TOUCH_COLOR;
			}
			if( Input.GetMouseButtonUp(0) )
			{
				Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
					m_BackButton.tintColor = Consts.DEFAULT_COLOR;
					return true;
			}
		}
		else
		{
			m_BackButton.tintColor = Consts.DEFAULT_COLOR;
		}

		return false;
	}
}
