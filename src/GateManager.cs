/*
 * Shows an entry-fee window with two payment buttons and a close button. Awake fills only the
 * fixed text. Initialize must then be called to fill the district number, currency cost and point
 * cost from COMMON.CommonPetData tables, using the index Global.m_OpenGateStageNum. The owner
 * polls the three Touch methods and reads GetGroopNum.
 */
using UnityEngine;
using Utility;


public class GateManager : WindowAttachment
{
	[SerializeField] private OTTextSprite m_WindowText1;		//ウィンドウのテキスト
	[SerializeField] private OTTextSprite m_WindowText2;		//ウィンドウのテキスト
	[SerializeField] private OTTextSprite m_WindowText3;		//ウィンドウのテキスト

	[SerializeField] private OTSprite 		m_ButtonA;
	[SerializeField] private OTTextSprite	m_ButtonAText;

	[SerializeField] private OTSprite 		m_ButtonB;
	[SerializeField] private OTTextSprite	m_ButtonBText;
	[SerializeField] private OTTextSprite 	m_ButtonBNumText;

	[SerializeField] private OTSprite 		m_CloseButton;
	[SerializeField] private OTTextSprite	m_CloseButtonText;


	/// <summary>
	/// This is zero until Initialize runs.
	/// </summary>
	private int		m_GroopNum;		// 何番街かによって文字列を変える


	// 最初の挙動
	private void Awake()
	{
		m_WindowText3.text = "を支払っていただきます";
		m_CloseButtonText.text = "マップ";


		// ベースのタテヨコ
		BaseSizeSet();

		WindowMinimumSizeSet();
	}


	/// <summary>
	/// The group lookup uses m_OpenGateStageNum + 1, while both cost arrays use m_OpenGateStageNum
	/// unchanged. For example, if GetStageGroop returns 0, the text reads "1番街".
	/// </summary>
	public void Initialize()
	{
		// 一般レベルではなく、番街から取得するよ
		int StageLv = COMMON.CommonPetData.getInstance().m_LimitTime.GetStageGroop( Global.GetInstance().m_OpenGateStageNum+1 ) + 1;

		// 必要な入場料を抽出
		string NextCost = Utility.StringsUtility.ChangeCurrency( COMMON.CommonPetData.getInstance().m_LimitTime.m_CtrlGateNum[ Global.GetInstance().m_OpenGateStageNum ] );
		
		// 必要な点棒ポイント
		int PointValue = COMMON.CommonPetData.getInstance().m_LimitTime.m_GateChargeValue[ Global.GetInstance().m_OpenGateStageNum ];

		m_WindowText1.text = "[NUM]番街の入場料".Replace( "[NUM]", StageLv.ToString() );
		m_WindowText2.text = "又は、";


		m_ButtonAText.text = NextCost;
		m_ButtonBText.text = "点棒";
		m_ButtonBNumText.text = "[NUM]".Replace( "[NUM]", PointValue.ToString() );

		m_GroopNum = StageLv;
	}

	public int GetGroopNum()
	{
		return m_GroopNum;
	}




	/// <summary>
	/// Frame 32 shows the pressed look and frame 31 the normal one. The "TOUCH_NO" sound plays on
	/// the release frame.
	/// </summary>
	public bool TouchCloseButton()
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
	/// Buttons A and B share frames 61 for pressed and 60 for normal, and they play no sound here.
	/// </summary>
	public bool TouchButtonA()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_ButtonA ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_ButtonA.frameIndex = 61;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				m_ButtonA.frameIndex = 60;

				return true;
			}
		}
		else
		{
			m_ButtonA.frameIndex = 60;
		}
		
		
		return false;
	}


	public bool TouchButtonB()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_ButtonB ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_ButtonB.frameIndex = 61;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				m_ButtonB.frameIndex = 60;

				return true;
			}
		}
		else
		{
			m_ButtonB.frameIndex = 60;
		}
		
		
		return false;
	}


}
