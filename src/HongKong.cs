using UnityEngine;

/// <summary>
/// The mahjong solitaire board (filled by its own issue).
/// </summary>
public class HongKong : MiniGameBase
{
	public int GetNowPlayStageNumber() { return 0; }
	public void UpdateTimeText() { }
	public int GetPaiRest() { return 0; }
	public void BoardPopActionStart() { }
	public void BoardHideActionStart() { }
	public void SetCloseStartWindow() { }
	public void SetStaticStartMode() { }
	public void AdvancedNowStagePlayCount() { }
	public void AdvancedNowStageFailCount() { }
}
