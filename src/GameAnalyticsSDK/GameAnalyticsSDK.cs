/*
 * Enums for error severity, progression status and resource flow, each starting with Undefined,
 * plus an interface with one callback per tracking outcome.
 */
namespace GameAnalyticsSDK;

public enum GAErrorSeverity
{
	Undefined,
	Debug,
	Info,
	Warning,
	Error,
	Critical
}

public enum GAProgressionStatus
{
	Undefined,
	Start,
	Complete,
	Fail
}

public enum GAResourceFlowType
{
	Undefined,
	Source,
	Sink
}

public interface IGameAnalyticsATTListener
{
	void GameAnalyticsATTListenerNotDetermined();

	void GameAnalyticsATTListenerRestricted();

	void GameAnalyticsATTListenerDenied();

	void GameAnalyticsATTListenerAuthorized();
}
