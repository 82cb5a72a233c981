/*
 * Declares LockState with four states: locked, unlocked, trying and active.
 */
using UnityEngine;

public enum LockState
{
    locked, unLocked, trying, active
}
