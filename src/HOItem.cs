/*
 * A Sprite that records the active zone enclosing it, set by that zone's constructor.
 */
using UnityEngine;

public class HOItem : Sprite
{
    public HiddenObjectActiveZone zone = null;
}
