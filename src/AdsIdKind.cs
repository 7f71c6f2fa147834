/*
 * Identifiers for the kinds of ad unit IDs.
 */
using UnityEngine;

public enum AdsIdKind
{
    MyAndroid = 0,
    MyIOS,
    HippoAndroid,
    HippoIOS,
    Test,
    Tornevel,
    Hippo
}
