/*
 * On its first Update it opens the win page and destroys its own object.
 */
using UnityEngine;

namespace StealthShooter
{
  public class MoneyMultiplier : MonoBehaviour
  {
    private void Start()
    {
    }

    private void Update()
    {
      GameManager.Instance.WinPage.gameObject.SetActive(true);
      Destroy(gameObject);
    }
  }
}
