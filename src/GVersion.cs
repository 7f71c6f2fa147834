/// <summary>
/// Shows "Ver " and the application version, then the channel's first character in parentheses,
/// then sExt. A null or empty channel leaves out the parentheses.
/// </summary>
[UnityEngine.RequireComponent (typeof(UnityEngine.UI.Text))]
public class GVersion : UnityEngine.MonoBehaviour {

	UnityEngine.UI.Text comVersion;

	public string sExt = string.Empty;

	public void UpdateVerStr(string channel)
	{
		if (null == comVersion) {
			comVersion = GetComponent<UnityEngine.UI.Text> ();
		}

		if (string.IsNullOrEmpty (channel))
			comVersion.text = "Ver " + UnityEngine.Application.version + sExt;
		else
			comVersion.text = "Ver " + UnityEngine.Application.version + "(" + channel[0] + ")" + sExt;
	}
}
