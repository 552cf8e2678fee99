/*
 * Animates a GameObject's local position through the ChangeKey base, which reads and writes Value
 * and blends keys with Interpolate.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalPositionChanger : ChangeKey<Vector3> {

    protected override Vector3 Value {

        get {

            return gameObject.transform.localPosition;

        }

        set {

            gameObject.transform.localPosition = value;

        }

    }



    /// <summary>
    /// Straight-line blend with amount clamped to 0..1; going from (0,0,0) to (10,0,0) at 0.25
    /// gives (2.5,0,0).
    /// </summary>
    protected override Vector3 Interpolate(Vector3 v0, Vector3 v1, float amount) {

        return Vector3.Lerp(v0, v1, amount);

    }



    /// <summary>
    /// Returns the first LocalPositionChanger on the same object.
    /// </summary>
    protected override ChangeKey<Vector3> GetPreviousKey() {

        return gameObject.GetComponent<LocalPositionChanger>();

    }



    public LocalPositionChanger Change(Vector3 from, Vector3 to, float wait, float time, ChangeType type)
    {
        Initialize(from, to, wait, time, type);
        return this;
    }

    /// <summary>
    /// Starts from the local position at the moment of the call.
    /// </summary>
    public LocalPositionChanger Change(Vector3 to, float wait, float time, ChangeType type)
    {
        Initialize(transform.localPosition, to, wait, time, type);
        return this;
    }

    public LocalPositionChanger Change(List<Vector3> keyValues, float wait, float time, ChangeType type)
    {
        Initialize(keyValues, wait, time, type);
        return this;
    }

}
