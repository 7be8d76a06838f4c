using UnityEngine;

public class PassbookWindow : MonoBehaviour
{
	public bool TouchBackButton() { return false; }
	public bool TouchMapBackButton() { return false; }
}
