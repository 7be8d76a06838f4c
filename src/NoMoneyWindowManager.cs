/*
 * Shows the not-enough-money prompt with two buttons. Each button reports true only on the frame
 * the pointer is released over it. The scale animation comes from WindowAttachment, and Awake
 * leaves the window collapsed so it can be opened.
 */
using UnityEngine;
using Utility;

/// <summary>
/// プレイ代が足りない時のウィンドウ。A：それでもプレイする（所持金はマイナスになる）、B：マップへもどる。
/// 開閉は MainManager が WindowAugMent / WindowContract で行う
/// </summary>
public class NoMoneyWindowManager : WindowAttachment
{
	[SerializeField] private OTTextSprite	m_WindowText;			//ウィンドウのテキスト

	[SerializeField] private OTSprite		m_ButtonA;
	[SerializeField] private OTTextSprite	m_ButtonAText;			//プレイするボタンのテキスト

	[SerializeField] private OTSprite		m_ButtonB;
	[SerializeField] private OTTextSprite	m_ButtonBText;			//マップボタンのテキスト

	// 最初の挙動
	private void Awake()
	{
		// ベースのタテヨコ
		BaseSizeSet();
		// This must follow BaseSizeSet, because the minimum scale is computed from the recorded
		// base scale.
		WindowMinimumSizeSet();

		m_WindowText.text = "お金が足りないよ\n借金してプレイする？";
		m_ButtonAText.text = "プレイする";
		m_ButtonBText.text = "マップ";
	}

	public bool TouchButtonA()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_ButtonA ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				// Frame 17 is shown while held over the button. Frame 16 comes back on release or
				// when the pointer is elsewhere.
				m_ButtonA.frameIndex = 17;
			}

			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
				m_ButtonA.frameIndex = 16;
				return true;
			}
		}
		else
		{
			m_ButtonA.frameIndex = 16;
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
				m_ButtonB.frameIndex = 17;
			}

			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				// B plays TOUCH_NO where A plays TOUCH_YES; in every other way the two buttons
				// work alike.
				Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
				m_ButtonB.frameIndex = 16;
				return true;
			}
		}
		else
		{
			m_ButtonB.frameIndex = 16;
		}

		return false;
	}
}
