/*
 * One scrollable purchase row: a main sprite that gets positioned, a sub sprite that takes
 * touches, and two labels. The row remembers a base position. SetPosition and AddScrool offset
 * from that base, so repeated calls do not accumulate. TouchButton is polled each frame and
 * reports a completed tap.
 */
using UnityEngine;

public class TimeChargeButton : MonoBehaviour {
    [SerializeField]
    private OTSprite m_Button = null;
    [SerializeField]
    private OTSprite m_SubButton = null;
    [SerializeField]
    private OTTextSprite m_ButtonText = null;
    [SerializeField]
    private OTTextSprite m_ButtonValueNumText = null;


    private Vector2 m_BasePos = new Vector2();

    public Vector2 worldSize {
        get { return m_Button.worldSize; }
    }

    public float GetXPosition() {
        return m_Button.worldPosition.x;
    }

    public void SetBasePosition(Vector2 pos) {
        // Sets both the remembered base and the current position; later offsets are measured from
        // this value.
        m_BasePos = pos;
        m_Button.worldPosition = pos;
    }

    public Vector2 GetBasePosition() {
        return m_BasePos;
    }

    public bool TouchButton() {
        Vector2 mpos = OT.view.mouseWorldPosition;

        // Only the sub sprite is hit-tested. While the mouse is held over it, the sub sprite and
        // the value label take the touch tint. A release over it resets every tint, plays a sound
        // and returns true. Moving off resets the tints, so a press dragged away and released
        // elsewhere returns false.
        if (Utility.JudgementUtility.JudgementPointToSprite(mpos, m_SubButton)) {
            if (Input.GetMouseButton(0)) {
                m_SubButton.tintColor = Consts.TOUCH_COLOR;
                m_ButtonValueNumText.tintColor = Consts.TOUCH_COLOR;
            }
            if (Input.GetMouseButtonUp(0)) {
                StaticDefaultColor();
                Singleton<AudioManager>.instance.playSe2("TRUE");
                return true;
            }
        } else {
            StaticDefaultColor();
        }
        return false;
    }

    public void StaticDefaultColor() {
        m_Button.tintColor = Consts.DEFAULT_COLOR;
        m_SubButton.tintColor = Consts.DEFAULT_COLOR;
        m_ButtonValueNumText.tintColor = Consts.DEFAULT_COLOR;
    }

    public void StaticDontTouchColor() {
        m_Button.tintColor = Consts.DONT_TOUCH_COLOR;
        m_SubButton.tintColor = Consts.DONT_TOUCH_COLOR;
        m_ButtonValueNumText.tintColor = Consts.DONT_TOUCH_COLOR;
    }

    public void SetPosition(Vector2 pos) {
        // The offset is added to the base, not to the current position.
        m_Button.worldPosition = pos+m_BasePos;
    }

    public void SetPosition(float fx,float fy) {
        SetPosition(new Vector2(fx, fy));
    }

    public void SetTimeText(string buttonText,string valueText) {
        m_ButtonText.text = buttonText;
        m_ButtonValueNumText.text = valueText;
    }

    public void AddScrool(float scr) {
        // Sets, rather than adds, the vertical offset: calling it with 30 twice leaves the row 30
        // units above its base.
        m_Button.worldPosition = m_BasePos + new Vector2(0.0f, scr);
    }
}
