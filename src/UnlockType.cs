/*
 * Declares UnlockType: an item unlocks with coins (0) or through a mission (1).
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public enum UnlockType
{
    withCoin = 0, withMission = 1
}
