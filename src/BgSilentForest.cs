/*
 * Background that only inherits BgBase: activation on InitMe and empty shake hooks.
 */
using UnityEngine;

public class BgSilentForest : BgBase {

}
