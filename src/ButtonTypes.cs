/*
 * Button kinds; NotDefined is 0, so it is the type's default value.
 */
using UnityEngine;

public enum ButtonTypes
{
    NotDefined,
    Previous,
    Next
}
