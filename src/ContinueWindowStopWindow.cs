/*
 * Shows a yes/no confirmation window with fixed text, set in Awake. ContinueWindowManager grows
 * it, polls TouchYesButton and TouchNoButton each frame, and then shrinks it through the inherited
 * WindowAttachment animations.
 */
using UnityEngine;
using Utility;


public class ContinueWindowStopWindow : WindowAttachment
{
	[SerializeField] private OTTextSprite m_WindowText;		//ウィンドウのテキスト

	[SerializeField] private OTSprite 		m_YesButton;
	[SerializeField] private OTTextSprite	m_YesButtonText;	//1つめのボタンのテキスト

	[SerializeField] private OTSprite 		m_NoButton;
	[SerializeField] private OTTextSprite	m_NoButtonText;	//2つめのボタンのテキスト

	// 最初の挙動
	private void Awake()
	{
		m_YesButtonText.text = "はい";
		m_NoButtonText.text = "いいえ";

		m_WindowText.text = "ゲームを途中でやめますか？";

		// ベースのタテヨコ
		BaseSizeSet();

		WindowMinimumSizeSet();
	}


	/// <summary>
	/// The release sound plays here, so the caller does not play one. Frame 30 shows the pressed
	/// look and frame 29 the normal one, and true is returned only on the release frame over the
	/// sprite.
	/// </summary>
	public bool TouchYesButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_YesButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_YesButton.frameIndex = 30;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				Singleton<AudioManager>.instance.playSe2( "TOUCH_YES" );
				m_YesButton.frameIndex = 29;

				return true;
			}
		}
		else
		{
			m_YesButton.frameIndex = 29;
		}
		
		return false;
	}


	public bool TouchNoButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_NoButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_NoButton.frameIndex = 30;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				// No uses the "TOUCH_NO" sound to set it apart from Yes.
				Singleton<AudioManager>.instance.playSe2( "TOUCH_NO" );
				m_NoButton.frameIndex = 29;

				return true;
			}
		}
		else
		{
			m_NoButton.frameIndex = 29;
		}
		
		return false;
	}

}
