/*
 * Animates a GameObject's local scale through the ChangeKey base: Value maps to
 * transform.localScale, and Interpolate blends keys linearly.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScaleChanger : ChangeKey<Vector3> {

    protected override Vector3 Value {

        get {

            return gameObject.transform.localScale;

        }

        set {

            gameObject.transform.localScale = value;

        }

    }



    /// <summary>
    /// amount is clamped to 0..1, so scaling from (1,1,1) to (3,3,3) at 0.5 gives (2,2,2).
    /// </summary>
    protected override Vector3 Interpolate(Vector3 v0, Vector3 v1, float amount) {

        return Vector3.Lerp(v0, v1, amount);

    }



    /// <summary>
    /// Looks up the first ScaleChanger component on the same object.
    /// </summary>
    protected override ChangeKey<Vector3> GetPreviousKey() {

        return gameObject.GetComponent<ScaleChanger>();

    }



    public ScaleChanger Change(Vector3 from, Vector3 to, float wait, float time, ChangeType type)
    {
        Initialize(from, to, wait, time, type);
        return this;
    }

    /// <summary>
    /// Begins from the current local scale.
    /// </summary>
    public ScaleChanger Change(Vector3 to, float wait, float time, ChangeType type)
    {
        Initialize(transform.localScale, to, wait, time, type);
        return this;
    }

    public ScaleChanger Change(List<Vector3> keyValues, float wait, float time, ChangeType type)
    {
        Initialize(keyValues, wait, time, type);
        return this;
    }

}
