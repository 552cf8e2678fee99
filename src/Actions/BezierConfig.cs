/*
 * Bundles an end position and two control points describing a Bezier curve.
 */
using UnityEngine;

namespace Actions
{
	public struct BezierConfig
	{
		public Vector3 endPosition;

		public Vector3 controlPoint1;

		public Vector3 controlPoint2;
	}
}
