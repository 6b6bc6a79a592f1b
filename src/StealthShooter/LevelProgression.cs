/*
 * Draws the level map for the current level group from pooled icons, backgrounds and connectors,
 * and drives a fill image that shows progress through the group. ResetProgression empties the
 * pools, stacks one icon and one background per level downward with connectors between neighbours,
 * and sets the fill instantly. SetNewGroupWithAnimation compares the current group with the one
 * passed in. The same group just updates the fill, the last group jumps to full, and any other
 * group pulses the fill and swaps the view midway. SetNewGroup switches between the progression
 * and tutorial views.
 */
using Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class LevelProgression :MonoBehaviour
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private Image _fill;
        [SerializeField] private GameObject _progressionParent;
        [SerializeField] private GameObject _tutorialParent;

        [Space] 
        [SerializeField] private Pool[] _poolBackgrounds;
        [SerializeField] private Pool[] _poolConnectors;
        [SerializeField] private Pool _poolIcons;

        /// <summary>
        /// Captured on the first animated group change so later pulses always return to the
        /// original scale.
        /// </summary>
        private Vector3? _startScale;
        private Sequence _newGroupSequence;
        
        private LevelGroupsData _lastGroupData;
        
        public LevelGroupsData ResetProgression()
        {
            GameManager.Instance.LevelManager.GetCurrentLevelGroups(out var currentData, out int currentIndex);
            
            // Every pool is emptied before laying out, so repeated calls do not stack extra
            // objects.
            _poolIcons.ReturnAll();
            foreach (Pool pl in _poolBackgrounds)
            {
                pl.ReturnAll();
            }

            foreach (Pool pl in _poolConnectors)
            {
                pl.ReturnAll();
            }

            int index = 0;
            Vector2 offset = Vector2.zero;
            foreach (LevelBase lv in currentData.Levels )
            {
                GameObject levelIcon = _poolIcons.Get(null);
                levelIcon.transform.SetParent(_poolIcons.Parent);
                levelIcon.transform.localScale = Vector3.one;
                levelIcon.GetComponent<RectTransform>().anchoredPosition = offset;
                Text text = levelIcon.transform.GetChild(0).GetChild(0).GetComponent<Text>();
                text.text = (index + 1).ToString();
                levelIcon.name = $"Level {index + 1}";

                // Only index 0 of the background and connector pool arrays is drawn from, although
                // every pool in both arrays was emptied above.
                GameObject levelBackground = _poolBackgrounds[0].Get(null);
                levelBackground.transform.SetParent(_poolBackgrounds[0].Parent);
                levelBackground.transform.localScale = Vector3.one;
                levelBackground.GetComponent<RectTransform>().anchoredPosition = offset;
                levelBackground.name = $"LevelBackground {index + 1}";

                // Connectors go only between neighbouring levels, so N levels get N - 1
                // connectors.
                if(index + 1 < currentData.Levels.Length)
                {
                    GameObject levelConnector = _poolConnectors[0].Get(null);
                    levelConnector.transform.SetParent(_poolConnectors[0].Parent);
                    levelConnector.transform.localScale = Vector3.one;
                    RectTransform connectorTransform =  levelConnector.GetComponent<RectTransform>();
                    // The connector sits at the icon's offset, moved sideways by 0.9 times the
                    // icon parent's height and down by its own height times its pivot x, then
                    // rotated 90 degrees about z.
                    connectorTransform.anchoredPosition = offset  + new Vector2(0.9f, 0) * _poolIcons.Parent.GetComponent<RectTransform>().rect.height + Vector2.down * connectorTransform.rect.height * connectorTransform.pivot.x;
                    levelConnector.transform.rotation = Quaternion.Euler(0, 0, 90);
                    levelConnector.name = $"Connector {index + 1}";
                }

                // Each level moves the offset down by the parent's height times the icon's pivot
                // x; with height 200 and pivot 0.5, icons sit at y 0, -100, -200.
                offset += Vector2.down * _poolIcons.Parent.GetComponent<RectTransform>().rect.height * levelIcon.GetComponent<RectTransform>().pivot.x;
                index += 1;
            }

            // The float cast avoids integer division: level index 2 of 5 gives a fill of 0.4, not
            // 0.
            SetFill((float)currentIndex / currentData.LevelsCount, true);
            return currentData;
        }

        public void SetFill(float fill, bool isInst = false)
        {
            _fill.fillAmount = fill;
            // Only an instant set also moves the fill image up by parent height times fill; height
            // 200 and fill 0.4 give y 80.
            if(isInst)
                _fill.gameObject.transform.localPosition = new Vector3(0, _poolIcons.Parent.GetComponent<RectTransform>().rect.height * fill, 0);
        }

        public void SetNewGroupWithAnimation(LevelGroupsData group)
        {
            // _lastGroupData is overwritten with the level manager's current group before the
            // comparison.
            GameManager.Instance.LevelManager.GetCurrentLevelGroups(out _lastGroupData, out int currentIndex);
 
            _startScale ??= _fill.transform.localScale;
            // The == here compares the Levels array references, so the group counts as unchanged
            // only if it shares the same array.
            if (_lastGroupData.Levels == group.Levels)
            {
                SetFill((float)currentIndex 
                        / _lastGroupData.LevelsCount);
                return;
            }   
            
            // Reaching the last group skips the animation: the group is applied at once and the
            // fill is set to full.
            if (group.Levels == GameManager.Instance.LevelManager.LastGroup.Levels)
            {
                _lastGroupData = group;
                SetNewGroup(_lastGroupData);
                SetFill(1);
                return;
            }
            
            // The 0.4 s pulse grows the fill to 1.2 and sets it full, shrinks it to 0, and swaps
            // the group with an empty fill. It then grows to 1.2 again and settles back to the
            // saved start scale.
            _newGroupSequence = DOTween.Sequence();
            const float duration = 0.1f;
            const float scale = 1.2f;

            _newGroupSequence.Append(_fill.rectTransform.DOScale(scale, duration));
            _newGroupSequence.AppendCallback(() =>
            {
                SetFill(1);
            });
            _newGroupSequence.Append(_fill.rectTransform.DOScale(0, duration));
            _newGroupSequence.AppendCallback(() =>
            {
                _lastGroupData = group;
                SetNewGroup(_lastGroupData);
                SetFill(0);
            });
            _newGroupSequence.Append(_fill.rectTransform.DOScale(scale, duration));
            _newGroupSequence.Append(_fill.rectTransform.DOScale(_startScale.Value, duration));
        }

        public void SetNewGroup(LevelGroupsData group)
        {
            // The first level's tutorial flag decides the view for the whole group.
            _progressionParent.SetActive(!group.Levels[0].IsTutorial);
            _tutorialParent.SetActive(group.Levels[0].IsTutorial);
        }
    }
}
