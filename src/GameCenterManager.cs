/*
 * Declares a component that has no fields and no behavior.
 */
using UnityEngine;

public class GameCenterManager : MonoBehaviour {

}
