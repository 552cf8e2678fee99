/*
 * Sets single coordinates of a transform's world or local position, or its world scale, by writing
 * a whole new Vector3. The position properties return copies, which cannot be changed one
 * component at a time. Only SetGlobalScale is declared as an extension method; the others are
 * called as plain static methods.
 */
using UnityEngine;


public static class TransformExtensions
{
    public static void SetX(Transform transform, float x)
    {
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }
    public static void SetY(Transform transform, float y)
    {
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
    }
    public static void SetZ(Transform transform, float z)
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, z);
    }
    public static void SetXY(Transform transform, float x, float y)
    {
        transform.position = new Vector3(x, y, transform.position.z);
    }
    public static void SetXYZ(Transform transform, float x, float y, float z)
    {
        transform.position = new Vector3(x, y, z);
    }

    public static void SetLocalX(Transform transform, float x)
    {
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
    }
    public static void SetLocalY(Transform transform, float y)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
    }
    public static void SetLocalZ(Transform transform, float z)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
    }
    public static void SetLocalXY(Transform transform, float x, float y)
    {
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }
    public static void SetLocalXYZ(Transform transform, float x, float y, float z)
    {
        transform.localPosition = new Vector3(x, y, z);
    }

    public static void SetGlobalScale(this Transform transform, Vector3 scale)
    {
        Vector3 globalS = transform.lossyScale;
        // Each axis is divided by the parent's share of the world scale, lossy over local. With
        // lossy 2 and local 1, a wanted scale of 4 becomes a local scale of 2. A zero scale
        // component on either side makes the result non-finite. Under rotated, unevenly scaled
        // parents lossyScale is approximate, so the result is too.
        scale.x /= globalS.x / transform.localScale.x;
        scale.y /= globalS.y / transform.localScale.y;
        scale.z /= globalS.z / transform.localScale.z;
        transform.localScale = scale;
    }

	
	
}
