/*
 * Behaviour base with a rigidbody2D that is looked up on every access and a typed Instantiate.
 */
using UnityEngine;

public class MonoBehaviourBase : MonoBehaviour {

	public Rigidbody2D rigidbody2D {
		get {
			return GetComponent<Rigidbody2D>();
		}
	}

	public static T InstantiatePrefab<T>(T prefab) where T : Component {
		return Instantiate(prefab);
	}
}
