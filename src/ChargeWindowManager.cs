using UnityEngine;

public class ChargeWindowManager : WindowAttachment
{
	public bool isEndAction() { return false; }
	public bool isEndActionOrderShitCharge() { return false; }
}
