/*
 * Ways a level can end: win, lose, or a manual restart.
 */
using UnityEngine;

public enum LevelFinishedResult
{
    win,
    lose,
    manual_restart
}
