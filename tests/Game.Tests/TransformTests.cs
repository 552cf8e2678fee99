/*
 * Checks that SetGlobalScale picks a child's local scale so that its world scale comes out as
 * asked, by dividing the wanted scale by the parent's.
 */
using UnityEngine;
using Xunit;

public class TransformTests
{
    [Fact]
    public void SetGlobalScaleDividesOutTheParentScale()
    {
        GameObject parent = new GameObject("parent");
        parent.transform.localScale = new Vector3(2, 2, 1);
        GameObject child = new GameObject("child");
        child.transform.parent = parent.transform;

        // With the parent at 2 and a wanted scale of 4, the local scale must be 4 / 2 = 2 on x and
        // y, and 1 / 1 = 1 on z.
        child.transform.SetGlobalScale(new Vector3(4, 4, 1));

        Assert.Equal(new Vector3(2, 2, 1), child.transform.localScale);
        Assert.Equal(new Vector3(4, 4, 1), child.transform.lossyScale);
        // Destroying the parent also removes its child, so no objects outlive the test.
        Object.DestroyImmediate(parent);
    }
}
