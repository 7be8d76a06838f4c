/*
 * Drives a vertical scrollbar in which a bar sprite slides inside a frame sprite. The bar is
 * placed either from a 0 to 1 rate or by dragging the bar itself. A size-action controller grows
 * the bar while it is held and shrinks it back on release. InitializeBaseData must run first: the
 * cached sizes start at zero and the actions are registered there.
 */
using UnityEngine;

public class ScroolBar : MonoBehaviour {
    [SerializeField]
    private OTSprite m_ScroolBarFrame = null;
    [SerializeField]
    private OTSprite m_ScroolBar = null;

    private Vector2 FRAME_SIZE = new Vector2();
    private Vector2 BAR_SIZE = new Vector2();

    private OTActionController m_TitCtrl = new OTActionController();

    /// <summary>
    /// Caches both world sizes used by the position math. It then registers two 0.1-second size
    /// actions on the bar: "TIT_AUG" grows it to 1.25 times its current size, and "TIT_CNT" returns
    /// it to that size.
    /// </summary>
    public void InitializeBaseData() {
        FRAME_SIZE = m_ScroolBarFrame.worldSize;
        BAR_SIZE = m_ScroolBar.worldSize;

        var baseSize = m_ScroolBar.size;
        m_TitCtrl.Add("TIT_AUG", new OTActionSize(baseSize * 1.25f, 0.1f, OTEasing.QuadIn));
        m_TitCtrl.Add("TIT_CNT", new OTActionSize(baseSize, 0.1f, OTEasing.Linear));
        m_ScroolBar.AddController(m_TitCtrl);
    }

    public void StartAugumentTit() {
        // Stop is called before Run so the new action replaces whatever is still running.
        m_TitCtrl.Stop();
        m_TitCtrl.Run("TIT_AUG");
    }
    public void StartContructTit() {
        m_TitCtrl.Stop();
        m_TitCtrl.Run("TIT_CNT");
    }

    /// <summary>
    /// スクロールするよ
    /// </summary>
    public void SetBarPositionRate(float rate) {
        // Rate 0 aligns the bar's top with the frame's top, and rate 1 aligns its bottom with the
        // frame's bottom. For a frame 400 high at y 0 with a bar 100 high, the bar's y is 150 at
        // rate 0 and −150 at rate 1. Out-of-range rates, such as overscroll, stop at the ends.
        rate = Mathf.Clamp(rate, 0.0f, 1.0f);
        float subLength = FRAME_SIZE.y - BAR_SIZE.y;
        m_ScroolBar.worldPosition = new Vector2(m_ScroolBar.worldPosition.x, m_ScroolBarFrame.worldPosition.y - (subLength * rate) + FRAME_SIZE.y / 2 - BAR_SIZE.y / 2);
    }

    /// <summary>
    /// スクロールするよ
    /// </summary>
    public float SetTitScroolPosition(Vector2 movePos) {
        float subLength = FRAME_SIZE.y - BAR_SIZE.y;		// スクロール距離
        // These are the bar's highest and lowest centre positions, the same ends
        // SetBarPositionRate uses. The pointer's y is clamped to them below.
        float topPoint = (m_ScroolBarFrame.worldPosition.y + FRAME_SIZE.y / 2 - BAR_SIZE.y / 2);
        float bottomPoint = (m_ScroolBarFrame.worldPosition.y - subLength + FRAME_SIZE.y / 2 - BAR_SIZE.y / 2);				// スクロールバーの一番下
        float setPoint = Mathf.Clamp(movePos.y, bottomPoint, topPoint);		// Touchを確定
        m_ScroolBar.worldPosition = new Vector2(m_ScroolBar.worldPosition.x, setPoint);		// 移動する

        float dif = setPoint - topPoint;						// 0=>マイナスの値になるんだよ

        // Returns the bar's distance from the top as a fraction of its travel. With the frame
        // above, a pointer at y 0 gives 150 / 300 = 0.5.
        return Mathf.Abs(dif) / Mathf.Abs(bottomPoint - topPoint);
    }

    public bool isTouchScroolTit(Vector2 touchpoint) {
        // Hit-tests the bar sprite only, not the frame.
        if (Utility.JudgementUtility.JudgementPointToSprite(touchpoint, m_ScroolBar)) {
            return true;
        }
        return false;
    }
}
