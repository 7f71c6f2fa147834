/// <summary>
/// Slides this rect horizontally at fAnimationRate units per second. Once the offset passes one
/// cell width, it resets the offset to zero, so a repeating pattern appears to scroll without end.
/// </summary>
[UnityEngine.RequireComponent (typeof(UnityEngine.RectTransform))]
public class AniBar : UnityEngine.MonoBehaviour {
	
	UnityEngine.RectTransform rect;

	public float fCellWidth = 57;
	public float fAnimationRate = -114;

	private float fOffset;

	void Awake () 
	{
		rect = GetComponent<UnityEngine.RectTransform> ();
	}

	void Update () {
		fOffset+=(fAnimationRate * UnityEngine.Time.deltaTime);

		float offset = fOffset;

		if (offset < -fCellWidth || offset > fCellWidth) {
			offset -= fCellWidth;
			fOffset =0;
		}

		rect.localPosition = new UnityEngine.Vector3(offset, rect.localPosition.y, 0.0f);
	}
}
