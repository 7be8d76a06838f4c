using UnityEngine;

/// <summary>
/// ゲート情報ウィンドウ
/// </summary>
public class GateInfoWindow : MonoBehaviour {
  /// <summary>
  /// ウィンドウ
  /// </summary>
  [SerializeField]
  private OTSprite m_Window = null;
  /// <summary>
  /// タイトル文字
  /// </summary>
  [SerializeField]
  private OTTextSprite m_TitleText = null;
  /// <summary>
  /// ウィンドウ文字
  /// </summary>
  [SerializeField]
  private OTTextSprite m_WindowText = null;
  /// <summary>
  /// 終わり文字
  /// </summary>
  [SerializeField]
  private OTTextSprite m_EndText = null;

  /// <summary>
  /// Sets the text.
  /// </summary>
  /// <param name="stageName">Stage name.</param>
  /// <param name="awardNum">Award number.</param>
  /// <param name="admissionNum">Admission number.</param>
  public void SetText(string stageName, int awardNum, int admissionNum) {
    m_TitleText.text = stageName;
    // The Mathf.Abs call drops the sign, so an award of -500 shows the same as 500.
    m_WindowText.text = "賞金\n[NUM] / 1秒"
      .Replace("[NUM]", Utility.StringsUtility.ChangeCurrency(Mathf.Abs(awardNum)));
    // Admission is shown unsigned too, because a fee stored as a negative cost would otherwise
    // print with a minus.
    m_EndText.text = "入場料:[NUM]"
      .Replace("[NUM]", Utility.StringsUtility.ChangeCurrency(Mathf.Abs(admissionNum)));
    // Text sprites are rebuilt here instead of on their own next update, so the popup never shows
    // the previous gate's strings for a frame.
    m_TitleText.ForceUpdate();
    m_WindowText.ForceUpdate();
    m_EndText.ForceUpdate();
  }

  /// <summary>
  /// ポジションを設定する
  /// </summary>
  /// <param name="pos">ポジション</param>
  public void SetPosition(Vector2 pos) {
    // Moving m_Window is expected to carry the text sprites along with it.
    m_Window.worldPosition = pos;
  }

  /// <summary>
  /// ポジションを設定する
  /// </summary>
  /// <param name="x">エックスポジション</param>
  /// <param name="y">ワイポジション</param>
  public void SetPosition(float x, float y) {
    SetPosition(new Vector2(x, y));
  }

  /// <summary>
  /// ポジションを取得する
  /// </summary>
  /// <returns>ポジション</returns>
  public Vector2 GetPosition() {
    return m_Window.worldPosition;
  }
}
