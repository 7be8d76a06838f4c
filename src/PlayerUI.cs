using UnityEngine;

/// <summary>
/// The player bar over every screen (filled by its own issue).
/// </summary>
public class PlayerUI : MonoBehaviour
{
	static PlayerUI s_Instance;
	public static PlayerUI GetInstanse() { return s_Instance; }
	void Awake() { s_Instance = this; }
	public OTSprite GetCoinSprite() { return null; }
	public void SetVisible(bool isVisible, bool isImmediate) { }
	public bool TouchChargeButton() { return false; }
	public bool TouchCoinChargeButton() { return false; }
	public bool TouchMoneyIconButton() { return false; }
	public bool TouchAdsButton() { return false; }
	public void SetHeartIconActionStart() { }
	public bool isEndHeartIconAction() { return true; }
	public void SetBlinkBoardHidePositon() { }
	public void SetForceLockFlag(bool isLock) { }
}
