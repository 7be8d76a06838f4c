using UnityEngine;

/// <summary>
/// This component has no behaviour; Start and Update are empty.
/// </summary>
public class WallPaperObject : MonoBehaviour {
    
    // Use this for initialization
    void Start () {}

    void Update () {}
}
