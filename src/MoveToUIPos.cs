/// <summary>
/// At start, moves this object under the main camera to the screen spot where the canvas camera
/// shows the UI target. Its depth from the main camera stays the same.
/// </summary>
public class MoveToUIPos : UnityEngine.MonoBehaviour {
	public UnityEngine.Transform transTargetUIPos;

	public UnityEngine.Canvas clsCanvas;

	void Start ()
	{
		ToUIPos ();
	}

	void ToUIPos()
	{
		UnityEngine.Vector3 pos;

		pos = UnityEngine.RectTransformUtility.WorldToScreenPoint (clsCanvas.worldCamera, transTargetUIPos.position);

		pos.z = 0.0f;

		pos.z = UnityEngine.Mathf.Abs(UnityEngine.Camera.main.transform.position.z - this.transform.position.z);

		this.transform.position = UnityEngine.Camera.main.ScreenToWorldPoint(pos);
	}
}
