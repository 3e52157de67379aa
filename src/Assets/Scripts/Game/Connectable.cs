/*
 * Links colliding bodies into undirected groups. A collision creates one Connection that both
 * objects keep in their lists, plus a DistanceJoint2D on the object that made it. Player-base
 * ownership and a test flag spread through a group by recursive property setters, which stop at
 * any node that already holds the value. Setting the owner reparents the transform and reports to
 * GameManager. Remove clears the joints and the partners' links before the object is destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Connectable : MonoBehaviourBase {

	/// <summary>
	/// One instance is shared by both ends, and its joint sits on a's GameObject.
	/// </summary>
	public class Connection {
		public Connectable a;
		public Connectable b;

		public DistanceJoint2D distanceJoint;

		public bool Contains(Connectable connectable) {
			return (a == connectable || b == connectable);
		}

		public Connectable GetPartner(Connectable me) {
			// Returns b when me is a and a otherwise, so a caller that is neither end gets a.
			return a != me ? a : b;
		}
	}

	private PlayerBase _connectedPlayerBase;

	private bool removed = false;

	private bool _connectedToBaseTest;

	private List<Connection> connections = new List<Connection>();

	public float Radius {
		get {
			// Half the world x scale, so a lossyScale.x of 0.8 gives a radius of 0.4.
			return transform.lossyScale.x / 2f;
		}
	}

	public PlayerBase ConnectedPlayerBase {
		get {
			return _connectedPlayerBase;
		}

		set {
			// This early return ends the recursion: in a closed triangle a-b-c, the owner would
			// otherwise bounce around the cycle forever.
			if (_connectedPlayerBase == value) {
				return;
			}

			_connectedPlayerBase = value;

			foreach (var connectable in ConnectedConnectables) {
				connectable.ConnectedPlayerBase = _connectedPlayerBase;
			}

			// Parenting to the base makes owned pieces turn with it.
			transform.parent = ConnectedPlayerBase != null ? ConnectedPlayerBase.transform : null;

			if (_connectedPlayerBase != null) {
				GameManager.Instance.WasConnectedToBase(this);
			} else {
				GameManager.Instance.WasDisconnectedFromBase(this);
			}
		}
	}

	public bool ConnectedToBaseTest {
		get {
			return _connectedToBaseTest;
		}
		set {
			if (_connectedToBaseTest == value) {
				return;
			}

			_connectedToBaseTest = value;

			foreach (var connectable in ConnectedConnectables) {
				connectable.ConnectedToBaseTest = _connectedToBaseTest;
			}
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {
		Connectable connectable = collision.collider.GetComponent<Connectable>();
		// Both bodies receive the collision, but the second AddConnection finds the link already
		// there and returns false, so the sound plays once.
		if (connectable != null && AddConnection(connectable) && !removed) {
			SfxManager.Instance.PlayConnection();	
		}
	}

	public virtual bool AddConnection(Connectable otherConnectable) {
		if (IsConnectedTo(otherConnectable)) {
			return false;
		}

		Connection connection = new Connection();
		connection.a = this;
		connection.b = otherConnectable;
		connections.Add(connection);
		otherConnectable.connections.Add(connection);

		DistanceJoint2D distanceJoint = gameObject.AddComponent<DistanceJoint2D>();
		distanceJoint.connectedBody = otherConnectable.rigidbody2D;
		// The rest length is the sum of the radii, which keeps the circles touching: 0.5 + 0.5
		// gives 1.
		distanceJoint.distance = Radius + otherConnectable.Radius;
		connection.distanceJoint = distanceJoint;

		// If the other side has no owner it takes ours, even when ours is null; otherwise we adopt
		// its owner.
		if (otherConnectable.ConnectedPlayerBase == null) {
			otherConnectable.ConnectedPlayerBase = ConnectedPlayerBase;
		} else {
			ConnectedPlayerBase = otherConnectable.ConnectedPlayerBase;
		}

		return true;
	}

	protected bool IsConnectedTo(Connectable otherConnectable) {
		return connections.Any((connection) => connection.Contains(otherConnectable));
	}

	public IEnumerable<Connectable> ConnectedConnectables {
		get {
			foreach (Connection connection in connections) {
				yield return connection.GetPartner(this);
			}
		}
	}

	public virtual void Remove() {
		// The flag mutes connection sounds from collisions this object still receives before
		// Destroy takes effect.
		removed = true;
		foreach (Connection connection in connections) {
			Connectable partner = connection.GetPartner(this);
			partner.connections.Remove(connection);
			Destroy(connection.distanceJoint);
		}
		connections.Clear();
		Destroy(gameObject);
	}
}
