/*
 * Declares PerfectType with two kinds, FREEZE and FASTSHOOT.
 */
using P2T;

using UnityEngine;

public enum PerfectType
{
    FREEZE, FASTSHOOT
}
