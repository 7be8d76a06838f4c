using UnityEngine;

/// <summary>
/// バーのチャージボタンから開くライフのチャージ画面。ライフ切れ画面と同じく
/// RECOVERY_HEART_VALUE 点棒でライフを１つ足す（HeartLostWindowManager をそのまま使う）。
/// 点棒が足りない時はショップへ、閉じたら終わり。
/// </summary>
public class ChargeWindowManager : HeartLostWindowManager
{
	// 閉じ終わったら（ショップへ行く時も）true
	public bool isEndAction()
	{
		return isEnd();
	}

	// 点棒が足りずにショップへ行く時 true
	public bool isEndActionOrderShitCharge()
	{
		return isEnd() && GetNextMode() == MAIN.MainManager.eMODE_STATE.eCOIN_CHARGE_ACTION;
	}
}
