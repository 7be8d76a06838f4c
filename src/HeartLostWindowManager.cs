/*
 * Shows a window for a player with no lives. Coins can buy a life, or the window can be closed.
 * The window opens on the first frame because Awake sets state 10. Update refreshes the recovery
 * timer every frame and walks the states through opening, choosing, an optional ad wait, and
 * shrinking. The window ends at state 0, which isEnd reports. GetNextMode holds
 * eCOIN_CHARGE_ACTION when there are not enough coins. A subclass can override isChargeHeart to
 * change the title and the kind of life that is added.
 */
using UnityEngine;
using Utility;

public class HeartLostWindowManager : WindowAttachment
{
	[SerializeField] private OTSprite		m_CloseButton;
	[SerializeField] private OTTextSprite	m_CloseButtonText;		//ウィンドウのテキスト

	[SerializeField] private OTTextSprite	m_WindowTitleText;		//ハートがなくなったよ

	[SerializeField] private OTTextSprite	m_WindowTextOne;		// 次のライフまで
	[SerializeField] private OTTextSprite	m_WindowTextTwo;		// カウントダウン
	[SerializeField] private OTTextSprite	m_WindowTextTwoSub;		// 続け始める場合に、カウントダウン表示


	[SerializeField] private OTSprite		m_ButtonA;
	[SerializeField] private OTTextSprite	m_ButtonAText;			//ライフを使う
	[SerializeField] private OTTextSprite	m_ButtonANUMText;		// ライフに必要なポイント
	
	[SerializeField] private OTSprite 		m_ButtonB;
	[SerializeField] private OTTextSprite	m_ButtonBText;			//広告を見る

	[SerializeField] private OTTextSprite	m_RecoveryTimeText;	// 回復までの時間をテキスト表示

	/// <summary>
	/// The default of 20 is replaced in Awake by the configured RECOVERY_HEART_VALUE.
	/// </summary>
	private int USE_COIN = 20;

	private MAIN.MainManager.eMODE_STATE	m_NextMode;

	private int		m_Sequence;

	// 課金のライフを売る画面（ChargeWindowManager）なら true
	protected virtual bool isChargeHeart { get { return false; } }

	
	// 最初の挙動
	private void Awake()
	{
		USE_COIN = COMMON.CommonPetData.getInstance().m_Config.RECOVERY_HEART_VALUE;

		m_ButtonAText.text = "ライフを追加";
		m_ButtonANUMText.text = "-" + USE_COIN.ToString();

		m_ButtonBText.text = "広告を見てライフをゲット";

		// The title and the AddLife flag in button A's handler follow this override.
		m_WindowTitleText.text = isChargeHeart ? "ライフを追加" : "ライフがなくなったよ";
		m_WindowTextOne.text = "次のライフまで";
		m_WindowTextTwo.text = string.Empty;
		m_WindowTextTwoSub.text = string.Empty;

		m_CloseButtonText.text = "閉じる";

		// ベースのタテヨコ
		BaseSizeSet();

		WindowMinimumSizeSet();

		// Starting at 10 matters because 0 means finished, so isEnd would otherwise be true at
		// once.
		m_Sequence = 10;
	}




	private void Update()
	{
		// 毎回書き換える
		m_RecoveryTimeText.text = Global.GetInstance().NextRecoveryTimeText();
	
		switch( m_Sequence )
		{
		case 0:
			break;


		// ウィンドウを開く
		case 10:

			if( this.WindowAugMent() )
			{
				m_Sequence = 20;
			}
			
			break;


		case 20:
			if( this.TouchButtonA() )
			{
				// 付き足りたら
				if( Global.GetInstance().m_CoinNum >= USE_COIN )
				{
					Global.GetInstance().UseCoin( USE_COIN, true );

					// ハートが足りないので
					Global.GetInstance().AddLife( isChargeHeart, 1 );
					
					// セーブ
					Global.GetInstance().i_SaveGlobalData();

					// 終了する
					m_Sequence = 100;
				}
				else
				{
					// お金で買いに行く（途中で配置する）
					m_NextMode = MAIN.MainManager.eMODE_STATE.eCOIN_CHARGE_ACTION;
					m_Sequence = 100;
				}
				
				// Each break ends the frame after one button is handled, so a single release
				// cannot trigger two actions.
				break;
			}
			
			// 広告を見て回復する
			if( this.TouchButtonB() )
			{				
				AnalyticsManager.GetInstance().m_GAManager.PostMessage( GAManager.ePostMessageType.ePOST_ADS_VIEW_COUNT, "ハートの回復" );

				// 広告を表示する
				AdsManager.GetInstance().AdsPrint( AdsManager.ePrintType.ePrintType_Normal, false );
				m_Sequence = 50;					
				break;
			}


			// ウィンドウを閉じる場合
			if( this.TouchCloseButton() )
			{
				m_Sequence = 100;
				break;
			}
			break;



		// 広告の終わりチェック
		case 50:
			// This waits for the ad to finish. A completed ad goes to 55, which grants the life.
			// Anything else returns to the choice state. AdsEndHandling runs after the result has
			// been read.
			if( AdsManager.isAdsEnd() )
			{
				
				// 広告満了の判定
				if( AdsManager.isResult() )
				{
					AnalyticsManager.GetInstance().m_GAManager.PostMessage( GAManager.ePostMessageType.ePOST_ADS_PUSH_COUNT, "ハートの回復" );

					m_Sequence = 55;
					
				}
				else
				{
					m_Sequence = 20;
				}

				AdsManager.AdsEndHandling();
			}
			break;


		case 55:

			// ハートが足りないので
			Global.GetInstance().AddLife( false, 1 );

			// セーブ
			Global.GetInstance().i_SaveGlobalData();

			m_Sequence = 100;

			break;



		// ウィンドウを閉じる
		case 100:
			
			if( this.WindowContract() )
			{
				// Returning to 0 makes isEnd true.
				m_Sequence = 0;
			}
			break;
		}
	}

	
	// 終わったら抜ける
	public bool isEnd()
	{
		return ( m_Sequence == 0 );
	}

	public MAIN.MainManager.eMODE_STATE GetNextMode()
	{
		return m_NextMode;
	}


	private bool TouchCloseButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;
		
		if( JudgementUtility.JudgementPointToSprite( mousePos, m_CloseButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_CloseButton.frameIndex = 32;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				Singleton<AudioManager>.instance.playSe2( "TOUCH_NO" );
				m_CloseButton.frameIndex = 31;
				
				return true;
			}
		}
		else
		{
			m_CloseButton.frameIndex = 31;
		}
		
		
		return false;
	}


	/// <summary>
	/// Feedback comes from the tint color. "TOUCH_YES" plays on release over the button.
	/// </summary>
	private bool TouchButtonA()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;
		
		if( JudgementUtility.JudgementPointToSprite( mousePos, m_ButtonA ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_ButtonA.tintColor = Consts.TOUCH_COLOR;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				Singleton<AudioManager>.instance.playSe2( "TOUCH_YES" );
				m_ButtonA.tintColor = Consts.DEFAULT_COLOR;

				return true;
			}
		}
		else
		{
			m_ButtonA.tintColor = Consts.DEFAULT_COLOR;
		}
		
		return false;
	}

	
	private bool TouchButtonB()
	{
		return false;
	}
}
