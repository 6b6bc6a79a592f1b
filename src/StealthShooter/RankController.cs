/*
 * Turns the stored XP total into a rank index using serialized thresholds, and reports rank
 * changes to analytics when XP is added. Enemy rank data and rank data are looked up by index.
 */
using System;
using DG.Tweening;
using StealthShooter;
using UnityEngine;

namespace StealthShooter
{
    public class RankController : MonoBehaviour
    {
        [SerializeField] private EnemyRankData[] _enemyRankDatas;
        [SerializeField] private RankData[] _rankDatas;

        public EnemyRankData GetEnemyRankData(int indexRank)
        {
            return _enemyRankDatas[indexRank];
        }

        public RankData GetRankData(int indexRank)
        {
            return _rankDatas[indexRank];
        }

        public RankData GetCurrentRankData()
        {
            return _rankDatas[GetCurrentRankDataIndex()];
        }

        public int GetCurrentRankDataIndex()
        {
            int result = 0;
            // Starting at 1 makes entry 0 the fallback whatever its ReachAfter. The last threshold
            // met wins, so with 0, 100 and 250 and XP 180 the result is 1.
            for (int i = 1; i < _rankDatas.Length; i++)
            {
                if (Core.PrefsContainer.XP >= _rankDatas[i].ReachAfter)
                {
                    result = i;
                }
            }

            return result;
        }

        public RankData GetNextRankData()
        {
            int currentRankIndex = GetCurrentRankDataIndex();
            // At the top rank this returns null.
            if (currentRankIndex == _rankDatas.Length - 1)
                return default(RankData);

            return _rankDatas[currentRankIndex + 1];
        }

        public RankData GetNextRankData(RankData rankData)
        {
            // For an entry not in the array, IndexOf gives -1, so the first rank comes back. After
            // the last rank, the index equals the length and null is returned.
            int index = Array.IndexOf(_rankDatas, rankData) + 1;
            return index < _rankDatas.Length ? _rankDatas[index] : null;
        }

        public void AddXP(int value)
        {
            // The index is read before adding XP so a rank change can be detected. The analytics
            // call is skipped when there is no instance.
            int rankIndex = GetCurrentRankDataIndex();
            Core.PrefsContainer.XP += value;
            if (GetCurrentRankDataIndex() != rankIndex)
                AnalyticsManager.Instance?.AnalyticsSendRankUpdate(GetCurrentRankDataIndex(), Core.PrefsContainer.Level, ChangeCondition.milestone);
        }
    }

    [System.Serializable]
    public class RankData
    {
        public int ReachAfter;
        public Sprite RankIcon;

        private string GetFoldoutName()
        {
            return "" + ReachAfter;
        }
    }
}
