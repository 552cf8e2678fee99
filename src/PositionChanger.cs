/*
 * Animates a GameObject's world position through the ChangeKey base, and each Change overload
 * returns this so calls can be chained.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionChanger : ChangeKey<Vector3> {

	protected override Vector3 Value {

		get {

			return gameObject.transform.position;

		}

		set {

			gameObject.transform.position = value;

		}

	}



	/// <summary>
	/// Linear blend with amount clamped to 0..1; halfway between (0,0,0) and (0,4,0) is (0,2,0).
	/// </summary>
	protected override Vector3 Interpolate(Vector3 v0, Vector3 v1, float amount) {

		return Vector3.Lerp(v0, v1, amount);

	}



	protected override ChangeKey<Vector3> GetPreviousKey() {

		return gameObject.GetComponent<PositionChanger>();

	}



	public PositionChanger Change(Vector3 from, Vector3 to, float wait, float time, ChangeType type)
	{
		Initialize(from, to, wait, time, type);
		return this;
	}

	/// <summary>
	/// Uses the world position at the time of the call as the start.
	/// </summary>
	public PositionChanger Change(Vector3 to, float wait, float time, ChangeType type)
	{
		Initialize(transform.position, to, wait, time, type);
		return this;
	}

	public PositionChanger Change(List<Vector3> keyValues, float wait, float time, ChangeType type)
	{
		Initialize(keyValues, wait, time, type);
		return this;
	}

}
