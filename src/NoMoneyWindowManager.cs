using UnityEngine;

public class NoMoneyWindowManager : WindowAttachment
{
	public bool TouchButtonA() { return false; }
	public bool TouchButtonB() { return false; }
}
