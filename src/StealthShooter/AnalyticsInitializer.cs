/*
 * Initializes analytics services. StartLoad spawns the manager prefab if none exists, then
 * initializes GameAnalytics and sets the Facebook flag. IsLoaded needs both the manager and the
 * flag.
 */
using Core;
using System;
using UnityEngine;
using Random=UnityEngine.Random;
namespace StealthShooter{
public class AnalyticsInitializer:ServiceInitializer{
[SerializeField]AnalyticsManager _controllerPrefab;
bool _facebookReady;
void InitializeFB(){_facebookReady=true;}
public override bool IsLoaded(){return AnalyticsManager.Instance!=null&&_facebookReady;}
public override void StartLoad(){if(AnalyticsManager.Instance==null)Instantiate(_controllerPrefab);GameAnalyticsSDK.GameAnalytics.Initialize();InitializeFB();}
}
}
