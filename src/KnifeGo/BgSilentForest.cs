/*
 * Declares a background type that adds no members and inherits everything from BgBase.
 */
using UnityEngine;

namespace KnifeGo {
	public class BgSilentForest : BgBase {
	}

}
