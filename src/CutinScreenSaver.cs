/*
 * Shows a panel with the player's money and a close button that the owner polls through
 * TouchCloseButton.
 */
using UnityEngine;
using Utility;

public class CutinScreenSaver : MonoBehaviour
{
	[SerializeField] private OTSprite		m_Back;
	[SerializeField] private OTSprite		m_CloseButton;
	[SerializeField] private OTTextSprite	m_FrameTextTitle;
	[SerializeField] private OTTextSprite	m_FrameTextNum;

	// 最初の挙動
	private void Awake()
	{
		// The amount is formatted once in Awake, so later changes to m_HaveMoney do not update it.
		m_FrameTextNum.text = Utility.StringsUtility.ChangeCurrency( Global.GetInstance().m_HaveMoney ); 
	}




	/// <summary>
	/// Feedback comes from changing the tint color rather than the frame index. True is returned
	/// only on release while the pointer is over the button.
	/// </summary>
	public bool TouchCloseButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;
		
		if( JudgementUtility.JudgementPointToSprite( mousePos, m_CloseButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_CloseButton.tintColor = Consts.TOUCH_COLOR;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				Singleton<AudioManager>.instance.playSe2( "TOUCH_YES" );
				m_CloseButton.tintColor = Consts.DEFAULT_COLOR;
				
				return true;
			}
		}
		else
		{
			// マウスカーソルがボタンの上じゃなくなります
			m_CloseButton.tintColor = Consts.DEFAULT_COLOR;
		}
		
		
		return false;
	}
}
