/*
 * Enumerates reward kinds: revives, multipliers, skins, coins, upgrades, bows, hands, gifts and
 * random skins.
 */
using UnityEngine;

public enum AdRewardType
{
    /// <summary>
    /// Values count from 0 in declaration order, so revive is 0; inserting a member shifts every
    /// later value.
    /// </summary>
    revive, multiply,
    skin,
    skin_1, skin_2, skin_3, 
    coins_1, coins_2, coins_3,
    bonus_level,
    upgrade_attack, upgrade_def, 
    upgrade_speed, upgrade_spawn, 
    upgrade_hp, upgrade_income, 
    other,
    super_shot,
    combat_bow, electric_bow, freeze_bow, acid_bow, cupids_bow,
    default_hands, redshot_hands, lizard_hands, butler_hands, squid_hands,
    xp_gift, daily_x2, chest_key, lucky_wheel,
    random_skin
}
