/*
 * Polls connectivity in a coroutine started from Awake. Each pass checks device reachability, then
 * pings the address if one is set, waiting at most the timeout in real time.
 * OnChangedInternetConnection is raised only when the result changes, once per check interval.
 */
using System.Collections;
using UnityEngine;
public partial class NetworkConnection:MonoBehaviour{
public System.Action<bool> OnChangedInternetConnection;
bool _isHasConnection;
[SerializeField] string _pingAddress;
[SerializeField] float _checkInterval = 5f;
[SerializeField] float _pingTimeout = 2f;
IEnumerator CheckPing(){
while(true){
bool isConnected = Application.internetReachability != NetworkReachability.NotReachable;
if(isConnected && !string.IsNullOrEmpty(_pingAddress)){
var ping = new Ping(_pingAddress);
float elapsed = 0f;
while(!ping.isDone && elapsed < _pingTimeout){elapsed += Time.unscaledDeltaTime; yield return null;}
// A ping still pending at the timeout, or one reporting a negative time, counts as no connection.
isConnected = ping.isDone && ping.time >= 0;
ping.DestroyPing();
}
// _isHasConnection starts false, so a first successful check fires the event and a first failed
// one stays silent.
if(isConnected != _isHasConnection){_isHasConnection = isConnected; OnChangedInternetConnection?.Invoke(isConnected);}
yield return new WaitForSecondsRealtime(_checkInterval);
}
}
void Awake(){Instance=this;StartCoroutine(CheckPing());}
public bool IsHasConnection=>_isHasConnection;
public static NetworkConnection Instance{get;private set;}
}
