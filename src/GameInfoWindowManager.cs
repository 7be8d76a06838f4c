/*
 * Shows the game-rules window. It grows when it opens, waits for the start button, shrinks, and
 * then reports isEnd. All of its text is set once in Awake.
 */
using UnityEngine;
using Utility;

public class GameInfoWindowManager : WindowAttachment
{
	[SerializeField] private OTTextSprite	m_WindowTitleText;		//ウィンドウのテキスト
	[SerializeField] private OTTextSprite	m_WindowText;			//ウィンドウのテキスト

	[SerializeField] private OTSprite		m_EnterButton;
	[SerializeField] private OTTextSprite	m_EnterButtonText;		//ボタンのテキスト

	private int m_Sequense;

	// 最初の挙動
	private void Awake()
	{
		m_WindowTitleText.text = "ゲーム説明";

		m_WindowText.text = "同じ牌を2つタッチして消します。\n時間内に全ての牌を消さなければ\nなりません。\n最初にもらえるライフは3個です。\nプレイするにはライフが1個\n必要です。\n\nすべてのライフがなくなると\nゲームができなくなりますが、\nライフは30分で1個回復します。";

		m_EnterButtonText.text = "始める";

		// ベースのタテヨコ
		BaseSizeSet();

		WindowMinimumSizeSet();
	}


	private void Update()
	{
		switch( m_Sequense )
		{

		// ウィンドウを開く
		case 0:

			// Button input is ignored until the open animation reports that it is done.
			if( this.WindowAugMent() )
			{
				m_Sequense = 10;
			}
			
			break;


		case 10:
			if( this.TouchEnterButton() )
			{
				// A press moves to state 20, so the shrink plays before isEnd becomes true.
				m_Sequense = 20;
			}
			
			break;



		// ウィンドウを閉じる
		case 20:

			if( this.WindowContract() )
			{
				// ウィンドウの終了
				m_Sequense = 100;
			}
			break;


		// 終わる
		case 100:
			break;
		}
	}

	// 終わったら抜ける
	public bool isEnd()
	{
		return m_Sequense == 100;
	}


	/// <summary>
	/// This plays "TOUCH_YES" on release over the button. Frame 17 shows the pressed look and frame
	/// 16 the normal one.
	/// </summary>
	private bool TouchEnterButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_EnterButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_EnterButton.frameIndex = 17;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				Singleton<AudioManager>.instance.playSe2( "TOUCH_YES" );
				m_EnterButton.frameIndex = 16;

				return true;
			}
		}
		else
		{
			m_EnterButton.frameIndex = 16;
		}
		
		return false;
	}
}
