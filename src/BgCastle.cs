/*
 * Background with no behaviour of its own beyond BgBase activation and its empty shake hooks.
 */
using UnityEngine;

public class BgCastle : BgBase {

}
