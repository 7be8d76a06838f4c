using UnityEngine;

public class MapSelectManager : MonoBehaviour
{
	public int TouchStageButton() { return -1; }
	public bool TouchGate() { return false; }
	public bool TouchBackButton() { return false; }
	public void i_ExecScrrolUpdate() { }
	public void i_ScroolInitialize() { }
	public void DestroyModels() { }
	public void ReInitialize() { }
}
