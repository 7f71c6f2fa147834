/*
 * Fires a volley of knives from around a source point toward a target area, starting an animator
 * trigger and a sound at the same time. Each spawned KnifeFly keeps a reference to this component
 * and calls CreatCrack where it hits, which places a fading crack under comCracks. After fLifeTime
 * seconds, FxEnd plays the out trigger and runs the callback stored by Emit.
 */
namespace KnifeGo {
	[UnityEngine.RequireComponent (typeof(UnityEngine.Animator))]
	public class EmitKnives : UnityEngine.MonoBehaviour {
		public UnityEngine.GameObject preKnife;
		public UnityEngine.Transform comSource;
		public UnityEngine.Transform comTarget;
		System.Action actCB;

		public UnityEngine.GameObject preCrack;
		public UnityEngine.Transform comCracks;

		public int nKnifeNum = 6;

		public float fForce = 1.0f;

		public float fSRadius = 1.0f;

		public float fTRadius = 3.0f;

		public float fLifeTime = 2.0f;

		public int nPlaySndID = 26;

		UnityEngine.Animator comAni;

		public void Emit (System.Action cb)
		{
			if (null == comAni)
				comAni = GetComponent<UnityEngine.Animator> ();

			// Only one callback is kept, so calling Emit again before FxEnd replaces the earlier
			// callback.
			actCB = cb;

			comAni.SetTrigger ("OnAniIn");

			GameManager.Inst.PlaySnd(nPlaySndID);

			for (int i = 0; i < nKnifeNum; i++) {
				UnityEngine.GameObject kf = UnityEngine.Object.Instantiate (preKnife, comSource);

				KnifeFly knife = kf.GetComponent<KnifeFly> ();

				knife.InitMe (comSource.position, fSRadius, comTarget.position, fTRadius, fForce, fLifeTime, this);
			}

			CancelInvoke ("FxEnd");
			Invoke ("FxEnd", fLifeTime);
		}

		void FxEnd ()
		{
			comAni.SetTrigger ("OnAniOut");

			if (null != actCB)
				actCB.Invoke ();
		}

		void OnDrawGizmos ()
		{
			UnityEngine.Gizmos.color = UnityEngine.Color.red;
			UnityEngine.Gizmos.DrawWireSphere (comSource.position, fSRadius);

			UnityEngine.Gizmos.DrawWireSphere (comTarget.position, fTRadius);
		}

		public void Test ()
		{
			Emit (null);
		}

		public void CreatCrack (UnityEngine.Vector3 pos)
		{
			UnityEngine.GameObject c = UnityEngine.Object.Instantiate (preCrack, comCracks);
			c.transform.position = pos;

			SRFadeOut fo = c.GetComponent<SRFadeOut> ();
			fo.InitMe ();
		}
	}
}
