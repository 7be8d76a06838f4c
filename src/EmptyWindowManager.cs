/*
 * Runs a window offering the shop or an ad when lives run out. It is ticked by Unity's Update and
 * polled through isEnd and GetNextMode. Both choices end in the shared shrink step 20 and then the
 * end state 9999. Each path sets m_NextModeState first, so GetNextMode is meaningful once isEnd is
 * true.
 */
using UnityEngine;
using Utility;

public class EmptyWindowManager : WindowAttachment
{
	[SerializeField] private OTTextSprite	m_WindowText;			//ウィンドウのテキスト

	[SerializeField] private OTSprite		m_ShopButton;
	[SerializeField] private OTTextSprite	m_ShopButtonText;	//1つめのボタンのテキスト

	[SerializeField] private OTSprite		m_AdsButton;
	[SerializeField] private OTTextSprite	m_AdsButtonText;	//2つめのボタンのテキスト

	private MAIN.MainManager.eMODE_STATE	m_NextModeState;

	private int		m_Sequence;

	private void Awake()
	{
		// ベースのタテヨコ
		BaseSizeSet();

		WindowMinimumSizeSet();
	}

	private void Update()
	{
		switch( m_Sequence )
		{
		case 0:
			
			if( this.WindowAugMent() )
			{
				m_Sequence = 10;
			}
			
			break;


		case 10:
			
			if( this.TouchShopButton() )
			{
				// The shop path only records the next mode and adds no life.
				m_NextModeState = MAIN.MainManager.eMODE_STATE.eCHARGE_ACTION;
				m_Sequence = 20;
			}
			
			if( this.TouchAdsButton() )
			{
				// States 100, 110 and 115 each advance by one step per frame: grant one life, then
				// choose the main game mode.
				m_Sequence = 100;
			}
			
			break;


		// ライフを買う
		case 20:

			if( this.WindowContract() )
			{
				// 9999 is the end state, and the owner detects it through isEnd.
				m_Sequence = 9999;
			}
			break;




		// 広告を見てもらう
		case 100:
			m_Sequence = 110;
			break;


		case 110:
			Global.GetInstance().AddLife( false, 1 );
			m_Sequence = 115;
			break;



		case 115:
			
			m_NextModeState = MAIN.MainManager.eMODE_STATE.eMAINGAME_MODE;

			m_Sequence = 20;

			break;


		// 終わる
		case 9999:
			break;
		}
	}

	public MAIN.MainManager.eMODE_STATE GetNextMode()
	{
		return m_NextModeState;
	}

	// 終わったら抜ける
	public bool isEnd()
	{
		return m_Sequence == 9999;
	}

	/// <summary>
	/// This returns true on release over the button. Frame 17 shows the pressed look and frame 16
	/// the normal one. No sound is played here.
	/// </summary>
	public bool TouchShopButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_ShopButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_ShopButton.frameIndex = 17;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				m_ShopButton.frameIndex = 16;

				return true;
			}
		}
		else
		{
			m_ShopButton.frameIndex = 16;
		}
		
		return false;
	}
	
	public bool TouchAdsButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_AdsButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_AdsButton.frameIndex = 17;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				m_AdsButton.frameIndex = 16;
				
				return true;
			}
		}
		else
		{
			m_AdsButton.frameIndex = 16;
		}
		
		return false;
	}
}
