/*
 * Persistent singleton that turns game events into GameAnalytics calls. Level start, fail and
 * complete each send a progression event named level_N. Each also sends a design event whose
 * colon-separated name carries the game type, bow and hands, with the level index as its value.
 * Every send goes through Log, which prints only when debug logging is enabled.
 */
using Core;
using GameAnalyticsSDK;
using UnityEngine;
using Random=UnityEngine.Random;
namespace StealthShooter{
public class AnalyticsManager:MonoBehaviour{
[SerializeField]bool _isDebugLog;
string _debugPrefix;
/// <summary>
/// The flag is static, so game_start is sent at most once per app run, whichever instance is
/// called.
/// </summary>
static bool _gameStartCalled;
void Awake(){if(Instance!=null&&Instance!=this){Destroy(gameObject);return;}Instance=this;_debugPrefix="[Analytics] ";DontDestroyOnLoad(gameObject);}
public void AnalyticsSendGameStart(){if(_gameStartCalled)return;_gameStartCalled=true;SendDesign("game_start");}
void GASendProgress(GameAnalyticsSDK.GAProgressionStatus status,int levelIndex){GameAnalytics.NewProgressionEvent(status,"level_"+levelIndex);Log(status+" level_"+levelIndex);}
/// <summary>
/// For level 3, bow a, hands b and game type X, this sends a Start progression event for level_3
/// and a design event named level_start:X:bow_a:hands_b with value 3.
/// </summary>
public void AnalyticsSendLevelStart(int levelIndex,string bow,string hands,LevelType gameType){GASendProgress(GAProgressionStatus.Start,levelIndex);SendDesign("level_start:"+gameType+":bow_"+bow+":hands_"+hands,levelIndex);}
public void AnalyticsSendLevelFail(int levelIndex,string bow,string hands,LevelType gameType){GASendProgress(GAProgressionStatus.Fail,levelIndex);SendDesign("level_fail:"+gameType+":bow_"+bow+":hands_"+hands,levelIndex);}
public void AnalyticsSendLevelComplete(int levelIndex,string bow,string hands,LevelType gameType){GASendProgress(GAProgressionStatus.Complete,levelIndex);SendDesign("level_complete:"+gameType+":bow_"+bow+":hands_"+hands,levelIndex);}
public void AnalyticsSendAdOfferId(AdRewardType adRewardType){SendDesign("ad_offer:"+adRewardType);}
public void AnalyticsSendBowUnlock(string bow,int levelIndex,ChangeCondition changeCondition){SendDesign("bow_unlock:"+bow+":"+changeCondition,levelIndex);}
public void AnalyticsSendHandUnlock(string hand,int levelIndex,ChangeCondition changeCondition){SendDesign("hand_unlock:"+hand+":"+changeCondition,levelIndex);}
public void AnalyticsSendRankUpdate(int rankIndex,int levelIndex,ChangeCondition changeCondition){SendDesign("rank_update:rank_"+rankIndex+":"+changeCondition,levelIndex);}
/// <summary>
/// The star count travels as the design event's numeric value, not in its name.
/// </summary>
public void RateUs(int stars){SendDesign("rate_us",stars);}
void SendDesign(string eventName){GameAnalytics.NewDesignEvent(eventName);Log(eventName);}
void SendDesign(string eventName,float value){GameAnalytics.NewDesignEvent(eventName,value);Log(eventName+" = "+value);}
void Log(string message){if(_isDebugLog)Debug.Log(_debugPrefix+message);}
public static AnalyticsManager Instance{get;private set;}
}
}
