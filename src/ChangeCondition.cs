/*
 * Sources that can cause a change, such as purchases, ad watches or chests.
 */
using UnityEngine;

public enum ChangeCondition
{
    milestone,
    buy,
    ad_watch,
    daily_bonus,
    chest,
    cheat_menu,
    lucky_wheel
}
