using UnityEngine;

public class NomoneySecondChanceManager : WindowAttachment
{
	public void SetTenBONum(int num) { }
	public bool TouchEnterButton() { return false; }
	public bool TouchCloseButton() { return false; }
}
