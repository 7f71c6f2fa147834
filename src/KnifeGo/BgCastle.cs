/*
 * Background that adds nothing to BgBase's activation and empty shake hooks.
 */
using UnityEngine;

namespace KnifeGo {
	public class BgCastle : BgBase {	
	}
}
