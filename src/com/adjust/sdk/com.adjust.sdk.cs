/*
 * Environment, log-level and JSON binary tag enums; the log levels and the tags both start
 * numbering at 1.
 */
namespace com.adjust.sdk;

public enum AdjustEnvironment
{
	Sandbox,
	Production
}

public enum AdjustLogLevel
{
	Verbose = 1,
	Debug,
	Info,
	Warn,
	Error,
	Assert,
	Suppress
}

public enum JSONBinaryTag
{
	Array = 1,
	Class,
	Value,
	IntValue,
	DoubleValue,
	BoolValue,
	FloatValue
}
