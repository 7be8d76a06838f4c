/*
 * Shows a notice window with an agree button; the window can be dragged up to read its full text.
 * Awake measures how far the window may move from its start position. MoveWindow, polled each
 * frame, moves it within that range. TouchButton reports when the agree button is released.
 */
using UnityEngine;

public class TutoialFirstTimeWindow : MonoBehaviour {

    [SerializeField]
    private OTSprite m_Window = null;

    [SerializeField]
    private OTTextSprite m_WindowTitleText = null;
    [SerializeField]
    private OTTextSprite m_WindowText = null;

    [SerializeField]
    private OTSprite m_Button = null;
    [SerializeField]
    private OTTextSprite m_ButtonText = null;

    private Vector2 BASE_POS = new Vector2();
    private float m_ScroolSize = 0.0f;

    private Vector2 m_touchPos = new Vector2();
    private bool isMoveMode = false;
    private float m_NowMovedScrool = 0.0f;
    private bool isMoveLock = true;
	
	void Awake () {
        m_WindowTitleText.text = "注意事項";
        m_ButtonText.text = "同意する";
        m_WindowText.text = 
        "本アプリをダウンロードして\n"+
        "いただきありがとうございます。\n"+
        "ゲームを始める前に、下記の\n"+
        "事項のご了承をお願いいたします。\n" +
        "\n" +
        "本アプリは最後まで無料で遊ぶ\n"+
        "ことができますが、有料アイテム\n"+
        "の購入もできます。\n" +
        "\n"+
        "本ゲーム内で獲得したお金は、\n"+
        "本ゲーム以外ではご利用できません。";

        // スクロール量
        BASE_POS = m_Window.worldPosition;
        Vector2 sizeWindow = m_Window.worldSize;
        float margin = 400 - BASE_POS.y;		// ウインドウ上下のマージン
        float sublength = sizeWindow.y - 800;
        // Worked example: a window at y 0 and 1000 high gives a margin of 400 and a sublength of
        // 200, so it can move up 600. A negative sum clamps to 0, which leaves the window fixed.
        m_ScroolSize = Mathf.Clamp(sublength + margin, 0.0f, float.MaxValue);
	}

    public void MoveWindow() {
        if (!isMoveMode) {
            // A drag starts only on a fresh press, and movement is applied from the next frame on.
            if (Input.GetMouseButtonDown(0)) {
                m_touchPos = OT.view.mouseWorldPosition;
                isMoveMode = true;
            }
        } else {
            if (Input.GetMouseButtonUp(0)) {
                isMoveMode = false;
                isMoveLock = true;
            } else if (Input.GetMouseButton(0)) {
                Vector2 mpos = OT.view.mouseWorldPosition;
                // Positive when the pointer moves up, so dragging up raises the window.
                float deltaY = -(m_touchPos.y - mpos.y);
                // Cleared once one frame's movement reaches 5 units, and set again on release.
                if (isMoveLock && Mathf.Abs(deltaY) >= 5.0f) {
                    isMoveLock = false;
                }
                m_touchPos = mpos;
                // The offset stays between 0, the start position, and the scroll size, so the
                // window never goes below where it began.
                m_NowMovedScrool = Mathf.Clamp(m_NowMovedScrool + deltaY, 0.0f, m_ScroolSize);
                m_Window.worldPosition = BASE_POS + new Vector2(0.0f, m_NowMovedScrool);
            }
        }
    }

    public bool TouchButton() {
        Vector2 mpos = OT.view.mouseWorldPosition;
        // Shows frame 17 while held over the button and 16 otherwise; a release over it plays a
        // sound and returns true.
        if (Utility.JudgementUtility.JudgementPointToSprite(mpos, m_Button)) {
            if (Input.GetMouseButton(0)) {
                m_Button.frameIndex = 17;
            }
            if (Input.GetMouseButtonUp(0)) {
                Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
                m_Button.frameIndex = 16;
                return true;
            }
        } else {
            m_Button.frameIndex = 16;
        }
        return false;
    }

}
