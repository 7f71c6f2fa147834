/*
 * Each knife starts at a random point within fr of the source and faces a random point within tr
 * of the target. It gets its push after a random delay of up to 0.2 seconds. On a collision it
 * freezes, asks the emitter for a crack at the contact point, and half a second later fades its
 * material alpha to zero over one second before destroying itself. Otherwise DelMe removes it
 * after lifetime.
 */
namespace KnifeGo {

	public class KnifeFly : UnityEngine.MonoBehaviour {
	
		UnityEngine.Rigidbody comRig;

		EmitKnives   clsEmitKnives;

		public UnityEngine.MeshRenderer comMR;

		UnityEngine.Vector3 v3Force;

		public void InitMe(UnityEngine.Vector3 fpos, float fr, UnityEngine.Vector3 tpos, float tr, float force, float lifetime, EmitKnives ek)
		{
			if(null == comRig)
				comRig = GetComponent<UnityEngine.Rigidbody> ();

			clsEmitKnives = ek;

			transform.position = fpos + UnityEngine.Random.insideUnitSphere * fr;

			Invoke ("DelMe", lifetime);

			// Only x and y are jittered, so the aim spreads across the target's plane and its
			// depth stays unchanged.
			UnityEngine.Vector2 r = UnityEngine.Random.insideUnitCircle * tr;
			tpos.x += r.x;
			tpos.y += r.y;

			UnityEngine.Vector3 dir = (tpos - transform.position).normalized;

			transform.LookAt (tpos);

			v3Force = (dir * force);

			Invoke ("Spawn", UnityEngine.Random.Range(0.0f, 0.2f));
		}

		void Spawn()
		{
			comRig.AddForce(v3Force);
		}

		void DelMe()
		{
			UnityEngine.Object.Destroy(gameObject);
		}

		void OnCollisionEnter(UnityEngine.Collision collision)
		{
			comRig.isKinematic = true;

			clsEmitKnives.CreatCrack (collision.contacts [0].point);

			GameManager.Inst.PlaySndGlassCrack ();

			Invoke ("FadeOut", 0.5f);
		}

		void FadeOut()
		{
			StartCoroutine (StartFadeOut());
		}

		System.Collections.IEnumerator StartFadeOut()
		{
			float dt = 0.0f;

			UnityEngine.Color32 fa = (UnityEngine.Color32)comMR.material.GetColor ("_Color");
			UnityEngine.Color32 ca = fa;
			UnityEngine.Color32 ta = fa;
			ta.a = 0;
			while (dt < 1.0f) {
				ca = UnityEngine.Color32.Lerp (fa, ta, dt/1.0f);

				comMR.material.SetColor ("_Color", ca);

				dt += UnityEngine.Time.deltaTime;
				yield return null;
			}

			UnityEngine.Object.Destroy (this.gameObject);
		}
	}
}
