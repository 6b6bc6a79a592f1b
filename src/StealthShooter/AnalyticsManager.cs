using Core;
using UnityEngine;
using Random=UnityEngine.Random;
namespace StealthShooter{
public class AnalyticsManager:MonoBehaviour{
[SerializeField]bool _isDebugLog;
string _debugPrefix;
/// <summary>
/// Static, so the game start event is tracked once per app session rather than per instance.
/// </summary>
static bool _gameStartCalled;
void Awake(){}
public void AnalyticsSendGameStart(){}
/// <summary>
/// Shared progression helper for the level start, fail and complete events.
/// </summary>
void GASendProgress(GameAnalyticsSDK.GAProgressionStatus status,int levelIndex){}
public void AnalyticsSendLevelStart(int levelIndex,string bow,string hands,LevelType gameType){}
public void AnalyticsSendLevelFail(int levelIndex,string bow,string hands,LevelType gameType){}
public void AnalyticsSendLevelComplete(int levelIndex,string bow,string hands,LevelType gameType){}
/// <summary>
/// Records which rewarded offer the player chose.
/// </summary>
public void AnalyticsSendAdOfferId(AdRewardType adRewardType){}
public void AnalyticsSendBowUnlock(string bow,int levelIndex,ChangeCondition changeCondition){}
public void AnalyticsSendHandUnlock(string hand,int levelIndex,ChangeCondition changeCondition){}
/// <summary>
/// ChangeCondition records how the rank, bow or hand change happened.
/// </summary>
public void AnalyticsSendRankUpdate(int rankIndex,int levelIndex,ChangeCondition changeCondition){}
/// <summary>
/// Receives the star count chosen in the rating prompt.
/// </summary>
public void RateUs(int stars){}
public static AnalyticsManager Instance{get;private set;}
}
}
