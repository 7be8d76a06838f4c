using UnityEngine;

public class AllReword : MonoBehaviour
{
	public bool TouchNextButton() { return false; }
	public bool TouchPassBookIcon() { return false; }
}
