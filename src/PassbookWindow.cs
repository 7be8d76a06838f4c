/*
 * Builds the passbook screen once, in Awake. Each Global passbook entry is split into four
 * columns, with one text sprite per column. The back and map buttons each report true only on the
 * frame the pointer is released over them. They show the pressed state with tint colour rather
 * than sprite frames.
 */
using UnityEngine;
using Utility;

/// <summary>
/// 通帳画面。Global の通帳の記録を新しい順に、日付・内容・金額・残高の列で並べる。
/// 戻るボタンで元の画面へ、マップボタンでマップへ。
/// </summary>
public class PassbookWindow : MonoBehaviour
{
	[SerializeField] private OTTextSprite	m_WindowTitleText;		// 通帳

	[SerializeField] private OTTextSprite	m_DateText;				// 日付の列
	[SerializeField] private OTTextSprite	m_NameText;				// 内容の列
	[SerializeField] private OTTextSprite	m_ValueText;			// 金額の列
	[SerializeField] private OTTextSprite	m_BalanceText;			// 残高の列

	[SerializeField] private OTSprite		m_BackButton;
	[SerializeField] private OTTextSprite	m_BackButtonText;
	[SerializeField] private OTSprite		m_MapButton;
	[SerializeField] private OTTextSprite	m_MapButtonText;

	// 最初の挙動
	private void Awake()
	{
		m_WindowTitleText.text = "通帳";
		m_BackButtonText.text = "戻る";
		m_MapButtonText.text = "マップへ";

		m_DateText.text = string.Empty;
		m_NameText.text = string.Empty;
		m_ValueText.text = string.Empty;
		// The columns start empty so the loop can append to them. An empty passbook leaves all
		// four blank.
		m_BalanceText.text = string.Empty;

		// 新しい記録から一行ずつ。ReturnTrueText は「日付_内容_金額_残高」
		Global.PassbookInfomation passbook = Global.GetInstance().m_PassBookInfomation;
		// Walking from the last index down to 0 lists entries in reverse storage order, so the
		// most recently added entry comes first.
		for( int i = passbook.m_list.Count - 1; i >= 0; i-- )
		{
			// Each entry must split into at least four fields, and any fields after the fourth are
			// ignored. Each column gains exactly one line per entry, so row n lines up across all
			// four columns.
			string[] column = passbook.ReturnTrueText( i ).Split( '_' );
			m_DateText.text += column[0] + "\n";
			m_NameText.text += column[1] + "\n";
			m_ValueText.text += column[2] + "\n";
			m_BalanceText.text += column[3] + "\n";
		}
	}

	public bool TouchBackButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_BackButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_BackButton.tintColor = Consts.TOUCH_COLOR;
			}

			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				Singleton<AudioManager>.instance.playSe2( "TOUCH_NO" );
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

	public bool TouchMapBackButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_MapButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_MapButton.tintColor = Consts.TOUCH_COLOR;
			}

			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				Singleton<AudioManager>.instance.playSe2( "TOUCH_YES" );
				m_MapButton.tintColor = Consts.DEFAULT_COLOR;

				return true;
			}
		}
		else
		{
			m_MapButton.tintColor = Consts.DEFAULT_COLOR;
		}

		return false;
	}
}
