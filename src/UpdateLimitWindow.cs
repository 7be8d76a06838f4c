/*
 * Notice window asking the user to update the app, with a close button. Awake fills the texts, and
 * TouchCloseButton is polled each frame.
 */
using UnityEngine;

public class UpdateLimitWindow : MonoBehaviour {

    [SerializeField]
    private OTTextSprite m_WindwoTitleText = null;
    [SerializeField]
    private OTTextSprite m_WindwoText = null;

    [SerializeField]
    private OTSprite m_CloseButton = null;
    [SerializeField]
    private OTTextSprite m_CloseButtonText = null;

    // Use this for initialization
    void Awake() {
        m_WindwoTitleText.text = "お知らせ";
        m_WindwoText.text = "新しいバージョンがあるから、\nアプリを更新してね。";
        m_CloseButtonText.text = "閉じる";
    }

    public bool TouchCloseButton() {
        Vector2 touchPoint = OT.view.mouseWorldPosition;
        // Tints the button while the mouse is held over it. A release over it resets the tint,
        // plays a sound and returns true; moving off also resets the tint.
        if (Utility.JudgementUtility.JudgementPointToSprite(touchPoint, m_CloseButton)) {
            if (Input.GetMouseButton(0)) {
                m_CloseButton.tintColor = Consts.TOUCH_COLOR;
            }
            if (Input.GetMouseButtonUp(0)) {
                m_CloseButton.tintColor = Consts.DEFAULT_COLOR;
                Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
                return true;
            }
        } else {
            m_CloseButton.tintColor = Consts.DEFAULT_COLOR;
        }
        return false;
    }

}
