using Facebook.Unity;
using System;

using Assets.AutoComplete.Scripts;

using DG.Tweening;
using Firebase.RemoteConfig;
using P2T;
using Security;
using Stores;

using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using static MapManager;

using Random = UnityEngine.Random;
