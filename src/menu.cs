/*
 * Holds only a static flag, isFromMenu, which survives scene loads.
 */
using UnityEngine;

public class menu : MonoBehaviour {
	public static bool isFromMenu;
}
