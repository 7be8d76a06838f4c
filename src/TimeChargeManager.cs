/*
 * Runs a window that lists one button per extension time and records which one was chosen. The
 * list scrolls by dragging, flicking or holding the scrollbar. ExecUpdate steps a sequence: 0
 * waits for the open animation, 10 polls scrolling and the buttons, 999 waits for the close
 * animation, and 1000 is finished. Once isEnd is true, GetSelectNumber gives the chosen index, or
 * −1 when the back button closed the window. ScroolCheck and TouchTimeChargeButton share
 * m_ScroolLock, so the buttons answer only while no drag is moving the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeChargeManager : WindowAttachment {

    [SerializeField]
    private TimeChargeButton m_ChargeButtonBase = null;

    [SerializeField]
    private ScroolBar m_ScroolBar = null;
    [SerializeField]
    private OTClippingAreaSprite m_AreaSprite = null;

    [SerializeField]
    private OTSprite m_BackButton = null;
    [SerializeField]
    private OTTextSprite m_BackButtonText = null;

    [SerializeField]
    private OTTextSprite m_TitleText = null;

    private const float OFFSET_POSITION_X = 20.0f;

    private const float OFFSET_HEIGHT = -30.0f;


    // ----------- シーケンス ------
    int m_Sequence = 0;

    /// <summary>
    /// Static, so it is shared by every instance and by SetLimitLevel.
    /// </summary>
    static COMMON.CommonPetData.DataExtentionTime m_TIMELIST;

    /// <summary>
    /// Number of buttons, counted from the end of the list, that are shown dimmed and ignored.
    /// Awake resets it to 0, so SetLimitLevel takes effect only when called after Awake.
    /// </summary>
    static int m_LimitLevel = 0;

    // 太古のスクロール制御たちだ！
    public enum eSCROOL_STATE {
        eNONE,
        ePUSHING,
        eRELEASE,
        eTIT_CATCH,

        eRANGE_OVER_RELEASE,
    }
    /// <summary>
    /// 制限時間の
    /// </summary>
    public static void SetLimitLevel(int limittime) {
        // Counts the time entries strictly greater than limittime. With times 10, 30 and 60 and a
        // limit of 30, the level is 1, so the last button is disabled. Only the count is kept;
        // which buttons it disables depends on list order.
        m_TIMELIST = COMMON.CommonPetData.getInstance().m_ExtentionTime;
        m_LimitLevel = 0;
        for (int i = 0; i < m_TIMELIST.m_TimeList.Count; i++) {
            if (m_TIMELIST.m_TimeList[i] > limittime) {
                m_LimitLevel++;
            }
        }
    }


    private eSCROOL_STATE m_scroolStatePrev = eSCROOL_STATE.eNONE;
    private eSCROOL_STATE m_scroolState = eSCROOL_STATE.eNONE;
    private Vector2 m_TouchSpot = new Vector2();
    /// <summary>
    /// Scroll offset applied to every button. 0 is the top and ScroolOverLimit the bottom; a drag
    /// may push it 10 past either end.
    /// </summary>
    float ScroolDistance = 0.0f;

    float ScroolOverLimit = 0.0f;
    const float SCROOL_OVER_DOWN_LIMIT = -10.0f;
    const float SCROOL_RUNOFF_OVER_LIMIT = 10.0f;
    const float SCROOL_OVER_RETURN_FRAME = 5.0f;

    float m_ScroolCount = 0.0f;
    /// <summary>
    /// Per-frame change to ScroolDistance while a flick or a springback is running.
    /// </summary>
    float m_ScroolStep = 0.0f;

    /// <summary>
    /// While true, buttons can be tapped; once a press moves far enough it turns false and the drag
    /// moves the list instead.
    /// </summary>
    bool m_ScroolLock = true;

    float SCROOL_DIST = 0.0f;

    const float SCROOL_NO_MOVE_LIMIT = 10.0f;

    List<TimeChargeButton> m_ButtonLists = new List<TimeChargeButton>();

    /// <summary>
    /// Index chosen in the last selection; −1 means none, or that the back button was used.
    /// </summary>
    int m_MemorySelectNum = -1;

    bool m_isTitCatch = false;

    void Awake() {
        m_LimitLevel = 0;
        m_TIMELIST = COMMON.CommonPetData.getInstance().m_ExtentionTime;
        // Order matters here. m_TIMELIST must be loaded before the buttons are made, the scroll
        // range is measured from the last button, and the bar's sizes are cached before
        // ScroolCheck positions it.
        i_CreateButtons();
        m_ScroolBar.InitializeBaseData();
        i_ScroolInitialize();

        m_TitleText.text = "時間を延ばす";
        m_BackButtonText.text = "戻る";

        for (int i = 0; i < m_ButtonLists.Count; i++) {
            // Button i shows time entry i and value entry i, so the value list must be at least as
            // long as the time list.
            m_ButtonLists[i].SetTimeText("[NUM]秒延ばす".Replace("[NUM]", m_TIMELIST.m_TimeList[i].ToString()), m_TIMELIST.m_ValueList[i].ToString());
            m_ButtonLists[i].StaticDefaultColor();
        }

        m_AreaSprite.clipLayer = 9;
        BaseSizeSet();
        WindowMinimumSizeSet();
    }

    public void ExecUpdate() {
        switch (m_Sequence) {
            case 0:
                // WindowAugMent comes from the base class; the sequence advances on the frame it
                // returns true.
                if (WindowAugMent()) {
                    m_MemorySelectNum = -1;
                    m_Sequence = 10;
                }
                break;
            case 10:
                // Scrolling is checked before the buttons so they see this frame's lock state. If
                // a button and the back button both report in one frame, the back button wins and
                // the selection becomes −1.
                ScroolCheck();
                int checknum = TouchTimeChargeButton();
                if (checknum != -1) {
                    m_MemorySelectNum = checknum;
                    m_Sequence = 999;
                }
                if (TouchBackButton()) {
                    m_MemorySelectNum = -1;
                    m_Sequence = 999;
                }
                break;
            case 999:
                if (WindowContract()) {
                    // Clearing the clip layer here pairs with setting it to 9 in Awake and
                    // PsReStart.
                    m_AreaSprite.clipLayer = -1;
                    m_Sequence = 1000;
                }
                break;
            case 1000:
                break;
        }
    }

    private void i_CreateButtons() {
        // The template is cloned once per time entry and then destroyed.
        int buttonNum = m_TIMELIST.m_TimeList.Count;
        const float BASE_Y_POS = 225.0f;
        const float space_height = 80.0f;
        const float space_space = 5.0f;

        for (int i = 0; i < buttonNum; i++) {
            TimeChargeButton ins = TimeChargeButton.Instantiate(m_ChargeButtonBase);
            // Rows are 80 high with 5 between them, so row i sits at y 145 − 85·i (145, 60, −25,
            // ...) and keeps the template's x.
            ins.SetBasePosition(new Vector2(m_ChargeButtonBase.GetXPosition(), (BASE_Y_POS - space_height) - (space_height * i) - (space_space * i)));
            ins.gameObject.transform.parent = this.gameObject.transform;
            m_ButtonLists.Add(ins);
        }

        GameObject.DestroyObject(m_ChargeButtonBase.gameObject);
    }

    private void i_ScroolInitialize() {
        // 最後のボタンの座標　～　フレームの下側座標
        float bottom_button_ypos = m_ButtonLists[m_ButtonLists.Count - 1].GetBasePosition().y - m_ButtonLists[m_ButtonLists.Count - 1].worldSize.y / 2.0f;
        float bottom_frame_ypos = m_AreaSprite.worldPosition.y - m_AreaSprite.worldSize.y / 2.0f;

        // ドンだけスクロールすればいいかの～
        SCROOL_DIST = bottom_frame_ypos - bottom_button_ypos;

        // If the last button fits within the frame, the limit is 0 or less and ScroolCheck does
        // nothing.
        ScroolOverLimit = SCROOL_DIST;      // スクロール制御動かすよ

        // Starting locked keeps the buttons tappable when the list fits, because ScroolCheck then
        // returns before touching the lock.
        m_ScroolLock = true;
    }

    private void i_ChangeScroolState(eSCROOL_STATE changeState) {
        m_scroolStatePrev = m_scroolState;
        m_scroolState = changeState;
    }

    private void i_ItemPositionScrool() {
        for (int i = 0; i < m_ButtonLists.Count; i++) {
            m_ButtonLists[i].AddScrool(ScroolDistance);
        }
    }

    public void ScroolCheck() {

        if (ScroolOverLimit <= 0) { return; }

        switch (m_scroolState) {
            case eSCROOL_STATE.eNONE:
                // Re-locking on every idle frame makes each new press start as a possible tap.
                m_ScroolLock = true;
                if (Input.GetMouseButtonDown(0)) {
                    var mpos = OT.view.mouseWorldPosition;
                    // A press on the bar grows it and switches to dragging the bar directly; any
                    // other press records its start point for a list drag.
                    if (m_ScroolBar.isTouchScroolTit(mpos)) {
                        m_ScroolBar.StartAugumentTit();
                        m_isTitCatch = true;
                        i_ChangeScroolState(eSCROOL_STATE.eTIT_CATCH);
                    } else {
                        m_TouchSpot = mpos;
                        i_ChangeScroolState(eSCROOL_STATE.ePUSHING);
                    }
                }
                break;
            case eSCROOL_STATE.eTIT_CATCH:
                Vector2 movePos = OT.view.mouseWorldPosition;
                // The bar's 0 to 1 rate maps straight onto the scroll range: rate 0.5 with a range
                // of 40 gives an offset of 20.
                float setRate = m_ScroolBar.SetTitScroolPosition(movePos);
                ScroolDistance = ScroolOverLimit * setRate;
                i_ItemPositionScrool();
                if (Input.GetMouseButtonUp(0)) {
                    m_ScroolBar.StartContructTit();
                    m_isTitCatch = false;
                    i_ChangeScroolState(eSCROOL_STATE.eNONE);
                }
                break;
            case eSCROOL_STATE.ePUSHING:
                // A new press re-anchors the drag without moving the list.
                if (Input.GetMouseButtonDown(0)) {
                    m_TouchSpot = OT.view.mouseWorldPosition;
                    return;
                }
                if (Input.GetMouseButtonUp(0)) {
                    // A release while still locked was a tap, so nothing scrolls and the buttons
                    // may react this frame.
                    if (m_ScroolLock) {
                        i_ChangeScroolState(eSCROOL_STATE.eNONE);
                    } else if (ScroolDistance < 0.0f) {
                        // An overshoot above the top returns in five equal steps; an offset of −10
                        // gives a step of 2 per frame.
                        m_ScroolStep = Mathf.Abs(ScroolDistance / SCROOL_OVER_RETURN_FRAME);
                        m_ScroolCount = 0.0f;
                        i_ChangeScroolState(eSCROOL_STATE.eRANGE_OVER_RELEASE);
                    } else if (ScroolDistance > ScroolOverLimit) {
                        // Pulled past the end: returns to the limit in SCROOL_OVER_RETURN_FRAME
                        // steps, as the springback below zero does.
                        m_ScroolStep = -Mathf.Abs((ScroolDistance - ScroolOverLimit) / SCROOL_OVER_RETURN_FRAME);
                        m_ScroolCount = 0.0f;
                        i_ChangeScroolState(eSCROOL_STATE.eRANGE_OVER_RELEASE);
                    } else {
                        Vector2 mpos = OT.view.mouseWorldPosition;
                        // m_TouchSpot moves on every drag frame, so the flick speed is the
                        // pointer's movement since the previous frame.
                        m_ScroolStep = mpos.y - m_TouchSpot.y;
                        i_ChangeScroolState(eSCROOL_STATE.eRELEASE);
                    }
                } else if (Input.GetMouseButton(0)) {
                    if (m_ScroolLock) {
                        Vector2 mpos = OT.view.mouseWorldPosition;
                        // Only vertical movement unlocks. The frame that crosses 10 units unlocks
                        // but does not scroll yet.
                        if (Mathf.Abs(m_TouchSpot.y - mpos.y) >= SCROOL_NO_MOVE_LIMIT) {
                            m_ScroolLock = false;
                        }

                    } else {
                        Vector2 mpos = OT.view.mouseWorldPosition;
                        // m_TouchSpot is moved just below, so each frame adds only that frame's
                        // movement.
                        ScroolDistance += mpos.y - m_TouchSpot.y;
                        // With a range of 40, the offset stays within −10 to 50.
                        ScroolDistance = Mathf.Clamp(ScroolDistance, SCROOL_OVER_DOWN_LIMIT, ScroolOverLimit + SCROOL_RUNOFF_OVER_LIMIT);
                        m_TouchSpot = mpos;
                        i_ItemPositionScrool();
                    }
                }
                break;
            case eSCROOL_STATE.eRELEASE:
                ScroolDistance += m_ScroolStep;
                // Reaching either end snaps the offset to that end and stops the flick.
                if (ScroolDistance <= 0.0f) {        // ヒットしたよー
                    ScroolDistance = 0.0f;
                    i_ItemPositionScrool();
                    i_ChangeScroolState(eSCROOL_STATE.eNONE);
                } else if (ScroolDistance >= ScroolOverLimit) {
                    ScroolDistance = ScroolOverLimit;
                    i_ItemPositionScrool();
                    i_ChangeScroolState(eSCROOL_STATE.eNONE);
                }
                i_ItemPositionScrool();
                // The step shrinks by 1% per frame, and the flick ends once it reaches 1 or less;
                // a starting step of 3 lasts about 110 frames.
                m_ScroolStep /= 1.01f;
                if (Mathf.Abs(m_ScroolStep) <= 1.0f) {		// もう動かないでしょ？
                    i_ChangeScroolState(eSCROOL_STATE.eNONE);
                }
                // A press during the flick catches it and starts a new drag.
                if (Input.GetMouseButtonDown(0)) {
                    m_TouchSpot = OT.view.mouseWorldPosition;
                    i_ChangeScroolState(eSCROOL_STATE.ePUSHING);
                }
                break;
            case eSCROOL_STATE.eRANGE_OVER_RELEASE:
                m_ScroolCount++;
                // Five frames of the fixed step cover the whole overshoot.
                ScroolDistance += m_ScroolStep;
                i_ItemPositionScrool();
                if (m_ScroolCount >= SCROOL_OVER_RETURN_FRAME) {      // 時間切れ（正確な数値にはならないかもだから
                    i_ChangeScroolState(eSCROOL_STATE.eNONE);
                }
                if (Input.GetMouseButtonDown(0)) {
                    m_TouchSpot = OT.view.mouseWorldPosition;
                    i_ChangeScroolState(eSCROOL_STATE.ePUSHING);
                }
                break;
        }

        // スクロールバーも動かすよ
        m_ScroolBar.SetBarPositionRate(ScroolDistance / ScroolOverLimit);
    }

    public void PsReStart() {
        // Replays the open animation from sequence 0. The selection is reset once that animation
        // finishes.
        m_AreaSprite.clipLayer = 9;
        m_Sequence = 0;
    }

    public int GetSelectNumber() {
        return m_MemorySelectNum;
    }

    public bool isEnd() { return m_Sequence == 1000; }

    /// <summary>
    /// ボタンどれかタッチしたかしつら
    /// </summary>
    public int TouchTimeChargeButton() {
        // While a drag is moving the list, no button reacts and every row is repainted with its
        // normal or disabled tint.
        if (!m_ScroolLock) {
            for (int i = 0; i < m_ButtonLists.Count - m_LimitLevel; i++) {
                m_ButtonLists[i].StaticDefaultColor();
            }
            for (int i = m_ButtonLists.Count - m_LimitLevel; i < m_ButtonLists.Count; i++) {
                m_ButtonLists[i].StaticDontTouchColor();
            }
            return -1;
        }
        Vector2 mpos = OT.view.mouseWorldPosition;
        // Touches outside the clipping area are ignored, so rows scrolled out of view cannot be
        // tapped.
        if (!Utility.JudgementUtility.JudgementPointToSprite(mpos, m_AreaSprite)) {
            for (int i = 0; i < m_ButtonLists.Count - m_LimitLevel; i++) {
                m_ButtonLists[i].StaticDefaultColor();
            }
            for (int i = m_ButtonLists.Count - m_LimitLevel; i < m_ButtonLists.Count; i++) {
                m_ButtonLists[i].StaticDontTouchColor();
            }
            return -1;
        }

        // Disabled rows are repainted every frame but never polled.
        for (int i = m_ButtonLists.Count - m_LimitLevel; i < m_ButtonLists.Count; i++) {
            m_ButtonLists[i].StaticDontTouchColor();
        }
        // 左上からみてこう
        for (int i = 0; i < m_ButtonLists.Count - m_LimitLevel; i++) {
            // Rows are polled from the first, and the first to report a completed tap gives its
            // index.
            if (m_ButtonLists[i].TouchButton()) {
                return i;
            }
        }
        return -1;
    }


    public bool TouchBackButton() {
        Vector2 mpos = OT.view.mouseWorldPosition;
        // Shows frame 32 while held over the button and 31 otherwise; a release over it plays a
        // sound and returns true.
        if (Utility.JudgementUtility.JudgementPointToSprite(mpos, m_BackButton)) {
            if (Input.GetMouseButton(0)) {
                m_BackButton.frameIndex = 32;
            }
            if (Input.GetMouseButtonUp(0)) {
                Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
                m_BackButton.frameIndex = 31;
                return true;
            }
        } else {
            m_BackButton.frameIndex = 31;
        }
        return false;
    }
}
