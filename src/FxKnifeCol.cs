/// <summary>
/// Particle collision messages reach OnParticleCollision, and its body takes no action.
/// </summary>
public class FxKnifeCol : UnityEngine.MonoBehaviour {
	public FxKnifeCol ()
	{
	}

	public void OnParticleCollision(UnityEngine.GameObject other)
	{
	}
}
