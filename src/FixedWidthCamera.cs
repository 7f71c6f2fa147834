/// <summary>
/// On wake, sets the orthographic size to screenWidth times the screen's height-to-width ratio,
/// divided by fX. For example, 1080 × 1920/1080 ÷ 200 = 9.6.
/// </summary>
public class FixedWidthCamera : UnityEngine.MonoBehaviour {

	UnityEngine.Camera cam;
	public float screenWidth = 1080;
	public float fX = 200;
	float size;
	float ratio;
	float screenHeight;

	void Awake () {
		UpdateCameraSize ();
	}

	void UpdateCameraSize () {
		cam = GetComponent<UnityEngine.Camera> ();
		ratio = (float)UnityEngine.Screen.height / (float)UnityEngine.Screen.width;
		screenHeight = screenWidth * ratio;
		size = screenHeight / fX;
		cam.orthographicSize = size;
	}
}
