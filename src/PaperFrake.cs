using UnityEngine;

/// <summary>
/// 紙吹雪の演出。動きは持たない（Start と Update は空）
/// </summary>
public class PaperFrake : MonoBehaviour {

    // Use this for initialization
    void Start () {}

    void Update () {}
}
