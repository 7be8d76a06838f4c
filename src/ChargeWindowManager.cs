/*
 * Runs the life-lost window's flow with isChargeHeart forced true; isEndAction reports that the
 * close has finished, and isEndActionOrderShitCharge also requires the next mode to be coin
 * charge.
 */
using UnityEngine;

/// <summary>
/// バーのチャージボタンから開くライフのチャージ画面。ライフ切れ画面（HeartLostWindowManager）の
/// 流れのまま、RECOVERY_HEART_VALUE 点棒で課金のライフを１つ足す（上限なし）。題は「ライフを追加」。
/// 点棒が足りない時はショップへ、閉じたら終わり。
/// </summary>
public class ChargeWindowManager : HeartLostWindowManager
{
	protected override bool isChargeHeart { get { return true; } }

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
