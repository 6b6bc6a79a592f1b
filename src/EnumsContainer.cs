/*
 * Serializable description of an enum: its name, flag status and member names.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EnumsContainer
{
    public string Name;
    public bool IsFlag;
    public List<string> EnumKeys;
}
