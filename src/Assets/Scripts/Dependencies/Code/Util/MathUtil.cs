/*
 * A random unit direction from a uniform angle, and a vector's angle from +x in degrees, between
 * -180 and 180.
 */
using UnityEngine;

public static class MathUtil {

	public static Vector2 RandomOnUnitCircle {
		get {
			float angle = Random.Range(0, Mathf.PI * 2);
			return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
		}
	}

	public static float GetAngleDeg(this Vector2 vector) {
		return Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;
	}
}
