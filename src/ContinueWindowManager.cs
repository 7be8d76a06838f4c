/*
 * Drives a continue dialog as a per-frame state machine that the caller ticks through ExecUpdate
 * and then polls with the isX methods. Each step waits for a grow animation (WindowAugMent) or a
 * shrink animation (WindowContract) to report completion before moving on. The first menu offers
 * three choices. The second and third choices first open a yes/no ContinueWindowStopWindow, and
 * the choice is remembered in m_RecheckNextSeq until the player confirms. The states TIME_ADD,
 * RESET, GAME_END and EMPTY_SHIFT_SELECT_WINDOW do nothing inside ExecUpdate, so the owner reads
 * them and takes over.
 */
using UnityEngine;
using Utility;

public class ContinueWindowManager : WindowAttachment
{
	[SerializeField] private OTTextSprite	m_WindowText;			//ウィンドウのテキスト

	[SerializeField] private OTSprite		m_FirstButton;
	[SerializeField] private OTTextSprite	m_FirstButtonText;		//1つめのボタンのテキスト

	[SerializeField] private OTSprite		m_SecondButton;
	[SerializeField] private OTTextSprite	m_SecondButtonText;		//2つめのボタンのテキスト

	[SerializeField] private OTSprite		m_ThirdButton;
	[SerializeField] private OTTextSprite	m_ThirdButtonText;		//3つめのボタンのテキスト

	[SerializeField] private OTTextSprite	m_TheNumberOfChainTitleText;
	[SerializeField] private OTTextSprite	m_TheNumberOfChainText;
	[SerializeField] private OTTextSprite	m_TheNumberOfChainNumText;

	[SerializeField] private ContinueWindowStopWindow m_StopWindow;

	TimeChargeManager m_TimeChargeWindow = null;


	/// <summary>
	/// The numeric states are spaced apart, and ExecUpdate also uses the raw values 1, 5 and 10,
	/// which have no enum names.
	/// </summary>
	enum eSEQUNCE
	{
		SEQUNCE_INITIALIZE = 0,

		SEQUNCE_START_SEL_CHAIN = 100,
		SEQUNCE_START_SEL_CHAIN_2 = 105,
		SEQUNCE_START_SEL_CHAIN_3 = 110,
		SEQUNCE_SEL_CHAIN_3_3 = 120,

		SEQUNCE_START_SEL_RESET = 200,
		SEQUNCE_START_SEL_RESET_2 = 205,
		SEQUNCE_START_SEL_RESET_3 = 210,
		SEQUNCE_SEL_RESET_3_3 = 500,


		SEQUNCE_TIME_ADD = 4000,

		SEQUENCE_STOP_WICEW = 4950,
		SEQUENCE_STOP_WICEW_1 = 4955,
		SEQUENCE_STOP_WICEW_2 = 4960,
		SEQUENCE_STOP_WICEW_3 = 4965,
		SEQUENCE_STOP_WICEW_4 = 4999,

		SEQUNCE_RESET = 5000,

		SEQUNCE_GAME_END = 6000,

		SEQUNCE_EMPTY_SHIFT_SELECT_WINDOW = 7000,

	}

	/// <summary>
	/// Holds the current state. It starts at 0, which is SEQUNCE_INITIALIZE, so the first tick sets
	/// the labels.
	/// </summary>
	private int m_sequnece;
	/// <summary>
	/// Holds the remaining tile count. It is shown halved, as a number of pairs.
	/// </summary>
	private int m_PaiRest;
	/// <summary>
	/// Holds the state to enter once the stop window's Yes is confirmed, either SEQUNCE_RESET or
	/// SEQUNCE_GAME_END.
	/// </summary>
	private int m_RecheckNextSeq;

	// 最初の挙動
	private void Awake()
	{

		// ベースのタテヨコ
		BaseSizeSet();
		WindowMinimumSizeSet();

		m_TheNumberOfChainTitleText.text = "あと";
		m_TheNumberOfChainText.text = "組";


	}

	/// <summary>
	/// Only stores the count. The label reads it the next time SEQUNCE_INITIALIZE runs, so call
	/// this before that step.
	/// </summary>
	public void SetPaiRest( int rest )
	{
		m_PaiRest = rest;
	}


	/// <summary>
	/// This is not Unity's Update, so nothing advances unless the owner calls it once per frame.
	/// </summary>
	public void ExecUpdate()
	{

		switch( m_sequnece )
		{
		case (int)eSEQUNCE.SEQUNCE_INITIALIZE:
			
			m_WindowText.text = "消せばクリアだよ";
			// Integer division drops an odd tile, so a rest of 7 shows 3.
			m_TheNumberOfChainNumText.text = (m_PaiRest/2).ToString();

			m_FirstButtonText.text = "制限時間を延ばす";
			m_SecondButtonText.text = "やり直す";
			m_ThirdButtonText.text = "マップ";

			// State 5 plays the open animation, then state 10 starts reading the buttons.
			m_sequnece = 5;
			break;


		// The window shrinks here and then returns to SEQUNCE_INITIALIZE, which restores the
		// first-menu labels and reopens it.
		case 1:

			// 選択が決定した
			if( this.WindowContract() )
			{
				m_sequnece = (int)eSEQUNCE.SEQUNCE_INITIALIZE;
			}

			break;


		case 5:

			if( this.WindowAugMent() )
			{
				m_sequnece = 10;
			}

			break;




		case 10:

			if( this.TouchFirstButton() )
			{
				Singleton<AudioManager>.instance.playSe2( "TOUCH_YES" );
				// The first button jumps straight to SEQUNCE_TIME_ADD with no confirmation.
				m_sequnece = (int)eSEQUNCE.SEQUNCE_TIME_ADD;
			}


			
			if( this.TouchSecondButton() )
			{
				Singleton<AudioManager>.instance.playSe2( "TOUCH_YES" );
				// The target is stored first, because SEQUENCE_STOP_WICEW_4 copies it into
				// m_sequnece only after the player answers Yes.
				m_RecheckNextSeq = (int)eSEQUNCE.SEQUNCE_RESET;
				m_sequnece = (int)eSEQUNCE.SEQUENCE_STOP_WICEW;
			}

			if( this.TouchThirdButton() )
			{
				Singleton<AudioManager>.instance.playSe2( "TOUCH_YES" );
				m_RecheckNextSeq = (int)eSEQUNCE.SEQUNCE_GAME_END;
				m_sequnece = (int)eSEQUNCE.SEQUENCE_STOP_WICEW;
			}

			break;



		case (int)eSEQUNCE.SEQUNCE_START_SEL_CHAIN:

			// 選択が決定した
			if( this.WindowContract() )
			{
				m_WindowText.text = "制限時間を延ばす";

				m_FirstButtonText.text = "ライフを使う";
				m_SecondButtonText.text = "広告を見る";
				m_ThirdButtonText.text = "戻る";

				m_sequnece = (int)eSEQUNCE.SEQUNCE_START_SEL_CHAIN_2;
			}

			break;


		case (int)eSEQUNCE.SEQUNCE_START_SEL_CHAIN_2:

			if( this.WindowAugMent() )
			{
				m_sequnece = (int)eSEQUNCE.SEQUNCE_START_SEL_CHAIN_3;
			}

			break;


		case (int)eSEQUNCE.SEQUNCE_START_SEL_CHAIN_3:
			if( this.TouchFirstButton() )
			{
				// A heart count above zero allows the extension. Otherwise the state signals the
				// owner that the heart-empty window is needed.
				if( Global.GetInstance().m_HeartNum > 0 )
				{
					m_sequnece = (int)eSEQUNCE.SEQUNCE_TIME_ADD;
				}
				else
				{
					m_sequnece = (int)eSEQUNCE.SEQUNCE_EMPTY_SHIFT_SELECT_WINDOW;
				}
			}

			if( this.TouchSecondButton() )
			{
				// The life is added and then the window shrinks before reaching SEQUNCE_TIME_ADD.
				Global.GetInstance().AddLife( false, 1 );
				m_sequnece = (int)eSEQUNCE.SEQUNCE_SEL_CHAIN_3_3;
			}

			if( this.TouchThirdButton() )
			{
				// This goes back through state 1, which shrinks the window and restarts the first
				// menu.
				m_sequnece = 1;
			}

			break;

		
		case (int)eSEQUNCE.SEQUNCE_SEL_CHAIN_3_3:

			if( this.WindowContract() )
			{
				m_sequnece = (int)eSEQUNCE.SEQUNCE_TIME_ADD;
			}

			break;


		case (int)eSEQUNCE.SEQUNCE_START_SEL_RESET:
			
			// 選択が決定した
			if( this.WindowContract() )
			{
				m_WindowText.text = "消せばクリアだよ";

				m_FirstButtonText.text = "ライフを使う";
				m_SecondButtonText.text = "広告を見る";
				m_ThirdButtonText.text = "段級メニュー";

				m_sequnece = (int)eSEQUNCE.SEQUNCE_START_SEL_RESET_2;
			}
			
			break;


		case (int)eSEQUNCE.SEQUNCE_START_SEL_RESET_2:

			if( this.WindowAugMent() )
			{
				m_sequnece = (int)eSEQUNCE.SEQUNCE_START_SEL_RESET_3;
			}

			break;


		case (int)eSEQUNCE.SEQUNCE_START_SEL_RESET_3:
			
			if( this.TouchFirstButton() )
			{
				if( Global.GetInstance().m_HeartNum > 0 )
				{
					m_sequnece = (int)eSEQUNCE.SEQUNCE_RESET;
				}
				else
				{
					m_sequnece = (int)eSEQUNCE.SEQUNCE_EMPTY_SHIFT_SELECT_WINDOW;
				}
			}

			if( this.TouchSecondButton() )
			{
				Global.GetInstance().AddLife( false, 1 );
				// This adds a life and goes straight to SEQUNCE_RESET, with no closing animation.
				m_sequnece = (int)eSEQUNCE.SEQUNCE_RESET;
			}

			if( this.TouchThirdButton() )
			{
				m_sequnece = (int)eSEQUNCE.SEQUNCE_SEL_RESET_3_3;
			}
			break;
		

		case (int)eSEQUNCE.SEQUNCE_SEL_RESET_3_3:
						
			// 選択が決定した
			if( this.WindowContract() )
			{
				m_sequnece = (int)eSEQUNCE.SEQUNCE_GAME_END;
			}
			break;


		// These terminal states are left empty on purpose, because the owner detects them through
		// the isX methods.
		case (int)eSEQUNCE.SEQUNCE_TIME_ADD:
			break;

		case (int)eSEQUNCE.SEQUENCE_STOP_WICEW:
			// This window shrinks first, and only then does the stop window grow, so the two
			// animations never overlap.
			if( this.WindowContract() )
			{
				m_sequnece = (int)eSEQUNCE.SEQUENCE_STOP_WICEW_1;
			}
			break;

		case (int)eSEQUNCE.SEQUENCE_STOP_WICEW_1:
			if( m_StopWindow.WindowAugMent() )
			{
				m_sequnece = (int)eSEQUNCE.SEQUENCE_STOP_WICEW_2;
			}
			break;

		case (int)eSEQUNCE.SEQUENCE_STOP_WICEW_2:
			if( m_StopWindow.TouchYesButton() )
			{
				// The break skips the No check, so a single frame cannot take both answers.
				m_sequnece = (int)eSEQUNCE.SEQUENCE_STOP_WICEW_4;
				break;
			}
			
			if( m_StopWindow.TouchNoButton() )
			{
				m_sequnece = (int)eSEQUNCE.SEQUENCE_STOP_WICEW_3;
				break;
			}
			break;

		case (int)eSEQUNCE.SEQUENCE_STOP_WICEW_3:
			if( m_StopWindow.WindowContract() )
			{
				// No returns to SEQUNCE_INITIALIZE, which relabels the buttons and reopens the
				// first menu.
				m_sequnece = (int)eSEQUNCE.SEQUNCE_INITIALIZE;
			}
			break;

		case (int)eSEQUNCE.SEQUENCE_STOP_WICEW_4:
			if( m_StopWindow.WindowContract() )
			{
				m_sequnece = m_RecheckNextSeq;
			}
			break;




		case (int)eSEQUNCE.SEQUNCE_RESET:
			break;

		case (int)eSEQUNCE.SEQUNCE_GAME_END:
			break;

		case (int)eSEQUNCE.SEQUNCE_EMPTY_SHIFT_SELECT_WINDOW:
			break;
		}
	}


	public bool isTimeAdd()
	{
		return m_sequnece == (int)eSEQUNCE.SEQUNCE_TIME_ADD;
	}

	public bool isReset()
	{
		return m_sequnece == (int)eSEQUNCE.SEQUNCE_RESET;
	}

	public bool isGameEnd()
	{
		return m_sequnece == (int)eSEQUNCE.SEQUNCE_GAME_END;
	}

	public bool isEmptyShift()
	{
		return m_sequnece == (int)eSEQUNCE.SEQUNCE_EMPTY_SHIFT_SELECT_WINDOW;
	}

	/// <summary>
	/// This jumps to button checking and skips the label setup and the open animation, so the
	/// current text and window size stay as they are.
	/// </summary>
	public void SetCheckSequense()
	{
		m_sequnece = 10;	// 選択ボタンにチェック
	}


	/// <summary>
	/// This returns true only on the frame the mouse button is released while the pointer is over
	/// the sprite. Frame 30 shows the pressed look and frame 29 the normal one. Moving off the
	/// sprite resets it to normal.
	/// </summary>
	public bool TouchFirstButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_FirstButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_FirstButton.frameIndex = 30;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				m_FirstButton.frameIndex = 29;

				return true;
			}
		}
		else
		{
			m_FirstButton.frameIndex = 29;
		}
		
		return false;
	}


	public bool TouchSecondButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_SecondButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				m_SecondButton.frameIndex = 30;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				m_SecondButton.frameIndex = 29;

				return true;
			}
		}
		else
		{
			m_SecondButton.frameIndex = 29;
		}
		
		return false;
	}

	public bool TouchThirdButton()
	{
		Vector2 mousePos = OT.view.mouseWorldPosition;

		if( JudgementUtility.JudgementPointToSprite( mousePos, m_ThirdButton ) )
		{
			// ホールド中
			if( Input.GetMouseButton(0) )
			{
				// The third button uses a different sprite pair: 32 when pressed and 31 when
				// normal.
				m_ThirdButton.frameIndex = 32;
			}
			
			// リリース瞬間
			if( Input.GetMouseButtonUp(0) )
			{
				m_ThirdButton.frameIndex = 31;

				return true;
			}
		}
		else
		{
			m_ThirdButton.frameIndex = 31;
		}
		
		return false;
	}
}
