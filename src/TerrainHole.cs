/*
 * Lets a ball fall through the floor at a hole. While the hole is enabled, a ball entering the
 * trigger records the hole's position on its Ball component and stops colliding with the Floor3D
 * collider, and leaving restores both. While disabled, a ball inside is reset on every stay.
 */
using UnityEngine;

public class TerrainHole : MonoBehaviour {
	private Collider _floorCollider;
	private bool Enabled = true;

	public void Disable() {
		Enabled = false;
	}

	void OnDisable() {
		// Reactivation restores the enabled state, so Disable lasts only until this object is
		// turned off.
		Enabled = true;
	}

	public Collider FloorCollider {
		get {
			if(_floorCollider == null) {
				_floorCollider = GameObject.Find("Floor3D").collider;
			}
			return _floorCollider;
		}
	}

	void OnTriggerEnter(Collider c) {
		if(c.tag == "Ball" && Enabled) {
			c.GetComponent<Ball>().OverHole = transform.position;
			Physics.IgnoreCollision(c, this.FloorCollider, true);
		}
	}

	void OnTriggerStay(Collider c) {
		if(!Enabled && c.tag == "Ball") {
			c.GetComponent<Ball>().OverHole = null;
			Physics.IgnoreCollision(c, this.FloorCollider, false);
		}
	}

	void OnTriggerExit(Collider c) {
		if(c.tag == "Ball" && Enabled) {
			c.GetComponent<Ball>().OverHole = null;
			Physics.IgnoreCollision(c, this.FloorCollider, false);
		}
	}
}

public interface IMission {
	bool IsCompleted { get; }
	string Description { get; }
}
