/*
 * Declares BallType, naming three kinds of ball: normal, real golden and fake golden.
 */
using Firebase.RemoteConfig;
using Stores;

using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public enum BallType
{
    NORMAL, REAL_GOLDEN, FAKE_GOLDEN
}
