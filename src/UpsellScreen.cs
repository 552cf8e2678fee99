/*
 * An empty screen type that adds no behaviour to its base Screen.
 */
using UnityEngine;

public class UpsellScreen : Screen
{	
}
