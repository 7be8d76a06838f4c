/*
 * Reward window for a cleared gate stage. Awake sets the title once, using the stage group of
 * Global's opened gate stage plus 1, and sets the button label; Update rewrites the money and
 * gate-timer texts every frame. The caller polls TouchNextButton and TouchPassBookIcon. Each one
 * changes its sprite's look while the mouse is held over it, and returns true with a sound only on
 * the frame the button is released over it.
 */
using UnityEngine;

/// <summary>
/// ゲートのステージをクリアした後、マップに入る前に出す報酬ウィンドウ。所持金とゲートが開くまでの時間を出す
/// </summary>
public class AllReword : MonoBehaviour
{
	[SerializeField] private OTTextSprite	m_TitleText = null;			// 何番街クリア
	[SerializeField] private OTTextSprite	m_MoneyText = null;			// 所持金
	[SerializeField] private OTTextSprite	m_TimerText = null;			// ゲートが開くまで

	[SerializeField] private OTSprite		m_NextButton = null;
	[SerializeField] private OTTextSprite	m_NextButtonText = null;

	[SerializeField] private OTSprite		m_PassBookIcon = null;		// 通帳へ

	void Awake()
	{
		int groop = COMMON.CommonPetData.getInstance().m_LimitTime.GetStageGroop(Global.GetInstance().m_OpenGateStageNum) + 1;
		m_TitleText.text = "[NUM]番街クリア！".Replace("[NUM]", groop.ToString());
		m_NextButtonText.text = "マップへ";
		i_TextUpdate();
	}

	void Update()
	{
		// 時間は毎回書き換える
		i_TextUpdate();
	}

	private void i_TextUpdate()
	{
		m_MoneyText.text = "所持金\n[NUM]".Replace("[NUM]", Utility.StringsUtility.ChangeCurrency(Global.GetInstance().m_HaveMoney));
		m_TimerText.text = "ゲートが開くまで\n" + Global.GetInstance().GetStageTimerText();
	}

	public bool TouchNextButton()
	{
		Vector2 mpos = OT.view.mouseWorldPosition;
		if (Utility.JudgementUtility.JudgementPointToSprite(mpos, m_NextButton)) {
			if (Input.GetMouseButton(0)) {
				m_NextButton.frameIndex = 32;
			}
			if (Input.GetMouseButtonUp(0)) {
				Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
				m_NextButton.frameIndex = 31;
				return true;
			}
		} else {
			// Moving off the button puts back its normal frame, so a press dragged away does not
			// stay shown.
			m_NextButton.frameIndex = 31;
		}
		return false;
	}

	public bool TouchPassBookIcon()
	{
		Vector2 mpos = OT.view.mouseWorldPosition;
		if (Utility.JudgementUtility.JudgementPointToSprite(mpos, m_PassBookIcon)) {
			if (Input.GetMouseButton(0)) {
				m_PassBookIcon.tintColor = Consts.TOUCH_COLOR;
			}
			if (Input.GetMouseButtonUp(0)) {
				Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
				m_PassBookIcon.tintColor = Consts.DEFAULT_COLOR;
				return true;
			}
		} else {
			m_PassBookIcon.tintColor = Consts.DEFAULT_COLOR;
		}
		return false;
	}
}
