/*
 * Declares MovementType, seven serializable rotation patterns: nonstop spinning, slowing down and
 * then continuing or turning back at 180 or 360 degrees, and two 90/180 degree turn combinations.
 */
using System;

using DG.Tweening;

using Stores;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

using P2T;

[Serializable]
public enum MovementType
{
    FULL_ROTATE_WITHOUT_STOP, SLOW_DOWN_CONTINUE_ROTATE_AT_180, SLOW_DOWN_CONTINUE_ROTATE_AT_360
    , SLOW_DOWN_RETURN_BACK_AT_180, SLOW_DOWN_RETURN_BACK_AT_360, ROTATE_90_PLUS_180, ROTATE_270_MINUS_90
}
