// Stand-in for TouchScript's gestures; the host delivers a finger's tap or drag with Tap and Pan.
using System;
using UnityEngine;

namespace TouchScript.Gestures {
	public class TapGesture : MonoBehaviour {
		public event EventHandler<EventArgs> Tapped;
		public void Tap() => Tapped?.Invoke(this, EventArgs.Empty);
	}

	public class PanGesture : MonoBehaviour {
		public event EventHandler<EventArgs> Panned;
		public Vector2 ScreenPosition { get; private set; }
		public Vector2 PreviousScreenPosition { get; private set; }

		public void Pan(Vector2 from, Vector2 to) {
			PreviousScreenPosition = from;
			ScreenPosition = to;
			Panned?.Invoke(this, EventArgs.Empty);
		}
	}
}
