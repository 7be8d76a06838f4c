/*
 * Title-screen controls: a start button, a secret button, a passbook sprite and a version label.
 * Awake hides both cheat buttons and fills the labels. Each Touch method is polled per frame and
 * returns true only on the frame the mouse is released over its sprite. The start and secret
 * buttons also give feedback while held.
 */
using UnityEngine;
using COMMON;

public class TitleManager : MonoBehaviour {

    [SerializeField]
    private OTSprite m_TitleButton = null;
    [SerializeField]
    private OTTextSprite m_TitleButtonText = null;

    [SerializeField]
    private OTTextSprite m_VersionText = null;

    [SerializeField]
    private OTSprite m_SercretButton = null;
    [SerializeField]
    private OTTextSprite m_SercretButtonText = null;
    /* 隠しコマンドボタン */
    [SerializeField]
    private OTSprite m_CheatButton1 = null;
    [SerializeField]
    private OTSprite m_CheatButton2 = null;

    [SerializeField]
    private OTSprite m_PassBook = null;

    bool m_isMoves = false;
    float m_MovePower = 0.0f;
    float m_NowRotPos = 0.0f;
    Vector2 m_MoveObjBasePos = new Vector2();
    int m_isFullFull = 0;

    /// <summary>
    /// 隠しコマンド
    /// </summary>
    public void CheatAction() {
    }

    void Awake() {
        m_CheatButton1.visible = false;
        m_CheatButton2.visible = false;

        // The version label is filled from the native plugin once, at startup.
        m_VersionText.text = "Version:" + NativePlugin.GetInstance().GetVersionName();

        m_TitleButtonText.text = "始 め る";
    }

    private void i_StartUpMoveObj() {
        m_isMoves = true;
        m_MovePower = 0.7f;
    }


    public bool TouchTitleButton() {
        Vector2 mpos = OT.view.mouseWorldPosition;
        // Shows frame 32 while pressed over the button and 31 otherwise. The release resets the
        // frame and plays the start sound.
        if (Utility.JudgementUtility.JudgementPointToSprite(mpos, m_TitleButton)) {
            if (Input.GetMouseButton(0)) {
                m_TitleButton.frameIndex = 32;
            }
            if (Input.GetMouseButtonUp(0)) {
                m_TitleButton.frameIndex = 31;
                Singleton<AudioManager>.instance.playSe2("MINIGAME_START");
                return true;
            }
        } else {
            m_TitleButton.frameIndex = 31;
        }

        return false;
    }

    public void SetTitleButtonVisible(bool isVis) {
        // The start and secret buttons, with their labels, are shown and hidden together.
        m_TitleButton.visible = isVis;
        m_TitleButtonText.visible = isVis;
        m_SercretButton.visible = isVis;
        m_SercretButtonText.visible = isVis;
    }

    public bool TouchSercretButton() {
        Vector2 mpos = OT.view.mouseWorldPosition;
        // Gives tint feedback only and plays no sound, unlike the start button.
        if (Utility.JudgementUtility.JudgementPointToSprite(mpos, m_SercretButton)) {
            if (Input.GetMouseButton(0)) {
                m_SercretButton.tintColor = Consts.TOUCH_COLOR;
            }
            if (Input.GetMouseButtonUp(0)) {
                m_SercretButton.tintColor = Consts.DEFAULT_COLOR;
                return true;
            }
        } else {
            m_SercretButton.tintColor = Consts.DEFAULT_COLOR;
        }

        return false;
    }

    public bool TouchPassBook() {
        Vector2 mpos = OT.view.mouseWorldPosition;
        // Has no pressed state: only a release over the sprite counts, and it plays a sound.
        if (Utility.JudgementUtility.JudgementPointToSprite(mpos, m_PassBook)) {
            if (Input.GetMouseButtonUp(0)) {
                Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
                return true;
            }
        }
        return false;
    }
}
