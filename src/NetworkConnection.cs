using System.Collections;
using UnityEngine;
public class NetworkConnection:MonoBehaviour{
/// <summary>
/// Subscribers receive the connection state as a bool and must handle both true and false.
/// </summary>
public System.Action<bool> OnChangedInternetConnection;
bool _isHasConnection;
IEnumerator CheckPing(){yield break;}
void Awake(){}
public bool IsHasConnection{get;}
public static NetworkConnection Instance{get;private set;}
}
