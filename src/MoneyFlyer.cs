using UnityEngine;

public class MoneyFlyer : MonoBehaviour
{
	public void SetFlyObject(Vector2 from, Vector2 to) { }
	public void ExecUpdate() { }
	public bool isEndAction() { return true; }
	public void ClearObject() { }
}
