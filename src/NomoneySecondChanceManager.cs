/*
 * Window that offers entry with TenBO instead of money. It has an enter button and a close button,
 * and each returns true only on the frame the pointer is released over it. The caller sets the
 * required count through SetTenBONum. The WindowAttachment scale animation opens and closes it,
 * and Awake leaves it collapsed.
 */
using UnityEngine;
using Utility;

/// <summary>
/// ゲートの入場料のお金が足りない時に、点棒での入場をもう一度すすめるウィンドウ
/// </summary>
public class NomoneySecondChanceManager : WindowAttachment
{
	[SerializeField] private OTTextSprite	m_WindowTitleText;		// お金が足りない
	[SerializeField] private OTTextSprite	m_WindowText;			// 点棒で入場する？

	[SerializeField] private OTSprite		m_EnterButton;
	[SerializeField] private OTTextSprite	m_EnterButtonText;
	[SerializeField] private OTTextSprite	m_EnterButtonNumText;	// 必要な点棒

	[SerializeField] private OTSprite		m_CloseButton;
	[SerializeField] private OTTextSprite	m_CloseButtonText;


	// 最初の挙動
	private void Awake()
	{
		m_WindowTitleText.text = "お金が足りません";
		m_WindowText.text = "点棒で入場しますか？";
		m_EnterButtonText.text = "点棒で入場";
		m_CloseButtonText.text = "閉じる";

		// ベースのタテヨコ
		BaseSizeSet();

		// The base scale must be recorded first, because the minimum size is a fraction of it.
		WindowMinimumSizeSet();
	}

	/// <summary>
	/// 入場に必要な点棒の数
	/// </summary>
	public void SetTenBONum(int num)
	{
		// The number is written as plain digits, with no separators.
		m_EnterButtonNumText.text = num.ToString();
	}

	public bool TouchEnterButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_EnterButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				// The enter button uses frame 61 while held and 60 otherwise, and plays no sound
				// of its own on release. The close button uses 32 and 31 and plays TOUCH_NO.
				m_EnterButton.frameIndex = 61;
			}

			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				m_EnterButton.frameIndex = 60;

				return true;
			}
		}
		else
		{
			m_EnterButton.frameIndex = 60;
		}

		return false;
	}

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
}
