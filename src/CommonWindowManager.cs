/*
 * Shows a message window with a single close button. Update grows the window, waits for the close
 * button to be released over it, shrinks the window and then holds at 1000, which isEnd reports.
 * SetText fills in the message and the button label.
 */
using UnityEngine;

public class CommonWindowManager : WindowAttachment
{
	[SerializeField]
	private OTTextSprite	m_WindowText;
	[SerializeField]
	private OTSprite		m_CloseButton;

	[SerializeField]
	private OTTextSprite	m_CloseButtonText;




	private int		m_Sequense;

	void Awake()
	{
		BaseSizeSet();
		WindowMinimumSizeSet();
	}

	void Update()
	{

		switch( m_Sequense )
		{
		case 0:
			if( WindowAugMent() )
			{
				m_Sequense = 10;
			}
			break;

		case 10:
			if( TouchCloseButton() == true)
			{
				m_Sequense = 20;
			}
			break;

		case 20:
			if( WindowContract() == true)
			{
				m_Sequense = 1000;
			}
			break;

		case 1000:
			break;
		}
	}

	public void SetText( string windowtext, string closeBtnText)
	{
		m_WindowText.text = windowtext;
		m_CloseButtonText.text = closeBtnText;
	}

	public bool isEnd()
	{
		return (m_Sequense == 1000);
	}

	/// <summary>
	/// Shows the pressed frame while the pointer is held over the button and the normal frame
	/// otherwise. Returns true only on the release frame over the button, after playing a sound.
	/// </summary>
	private bool TouchCloseButton()
	{
		
		//タッチ管理
		Vector2 tWorldPos = OT.view.mouseWorldPosition;
		
		if( Utility.JudgementUtility.JudgementPointToSprite( tWorldPos, m_CloseButton ) )
		{
			if( Input.GetMouseButton(0) ) {
				m_CloseButton.frameIndex = 17;
			}
			if( Input.GetMouseButtonUp(0) )
			{
				Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
				m_CloseButton.frameIndex = 16;

				return true;
			}
		}
		else
		{
			m_CloseButton.frameIndex = 16;
		}
		
		return false;
	}



}
