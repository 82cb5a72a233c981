/*
 * Declares StageHardness: levels A, B and C alone and in each combination of two or all three.
 */
using System;

using Assets.AutoComplete.Scripts;

using Facebook.Unity;
using Firebase.RemoteConfig;
using Security;
using Stores;

using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public enum StageHardness{ A, B, C, AB, AC, BC, ABC}
