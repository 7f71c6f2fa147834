/// <summary>
/// Moves the object each frame by the device's x and y tilt, capped at length one and scaled by
/// speed and frame time. It then clamps the position to within 0.3 on x and 0.6 on y.
/// </summary>
public class CameraFocus : UnityEngine.MonoBehaviour {

	public float speed = 10.0f;

	void Start () {
		
	}

	void Update () {
		UnityEngine.Vector3 v3 = UnityEngine.Vector3.zero;
		v3.y         = UnityEngine.Input.acceleration.y;
		v3.x         = UnityEngine.Input.acceleration.x;

		if (v3.sqrMagnitude > 1) v3.Normalize();

		v3 *= UnityEngine.Time.deltaTime;

		transform.Translate (v3 * speed);

		UnityEngine.Vector3 v3pos = transform.position;

		bool bChg = false;

		if (v3pos.x < -0.3f) {
			v3pos.x = -0.3f;
			bChg = true;
		} else if (v3pos.x > 0.3f) {
			v3pos.x = 0.3f;
			bChg = true;
		}

		if (v3pos.y < -0.6f) {
			v3pos.y = -0.6f;
			bChg = true;
		} else if (v3pos.y > 0.6f) {
			v3pos.y = 0.6f;
			bChg = true;
		}

		if (bChg) {
			transform.position = v3pos;
		}
	}
}
