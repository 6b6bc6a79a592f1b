/*
 * Names four log levels, Verbose through Suppress, valued 0 to 3 in that order.
 */
using UnityEngine;

public enum AlvolixLogLevel
{
    Verbose,
    Debug,
    Info,
    Suppress
}
