using Core;
using System;
using UnityEngine;
using Random=UnityEngine.Random;
namespace StealthShooter{
/// <summary>
/// Service initializer that becomes loaded once analytics setup finishes.
/// </summary>
public class AnalyticsInitializer:ServiceInitializer{
[SerializeField]AnalyticsManager _controllerPrefab;
/// <summary>
/// Tracks Facebook readiness, which IsLoaded can check.
/// </summary>
bool _facebookReady;
void InitializeFB(){}
public override bool IsLoaded(){return false;}
public override void StartLoad(){}
}
}
