/*
 * A pointer press on this object ends the current level as a win.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace StealthShooter
{
    public class AimPointer : MonoBehaviour, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            GameManager.Instance.LevelManager.CurrentLevel.LevelBase.LevelWin();
        }
    }
}
