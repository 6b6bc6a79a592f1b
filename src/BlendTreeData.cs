/*
 * Serializable settings for one blend-tree entry keyed by T. The computed properties pick the
 * animator parameter names: the 2D pair when BlendTreeType is _2D, otherwise the single 1D name.
 */
using Core;
using System;
using UnityEngine;
[Serializable]
public class BlendTreeData<T>{
private string GetFoldoutGroupName(){return null;}
public BlendTreeType BlendTreeType;
public T Key;
public float Value;
public string KeyAnimator;
public string FirstKeyAnimator2D;
public string SecondKeyAnimator2D;
public bool IsResetOnStart1D;
public Vector2 Value2D;
public string StateName;
public float CrossFreedRange;
public T ScriptableStateId => Key;
public string ValueName1 => BlendTreeType == BlendTreeType._2D ? FirstKeyAnimator2D : KeyAnimator;
public string ValueName2 => SecondKeyAnimator2D;
public float Value1D => Value;
}
