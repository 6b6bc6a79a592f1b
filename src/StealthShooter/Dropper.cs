/*
 * Spawns pooled Money pickups at random points on a horizontal ring around a centre. Enemy and
 * obstacle drops put each pickup on a 6-unit ring and call Money.Drop, with the obstacle path
 * passing 20 as its second argument. Dynamic drops parent each pickup to a transform and animate
 * it in that transform's local space. Every path runs Money.Init before animating and uses the one
 * pool that ReturnAll empties.
 */
using Core;
using DG.Tweening;
using UnityEngine;

namespace StealthShooter
{
    public class Dropper : MonoBehaviour
    {
        [SerializeField] private Pool _pool;
        [SerializeField] private Vector2 _randomRangeDropPosition;

        public void DropXpFromEnemy(Vector3 centerPosion, int count)
        {
            DropXp(centerPosion, count);
        }

        public void DropFromObstacle(Vector3 centerPosion, int count)
        {
            for (int i = 0; i < count; i++)
            {
                _pool.Get<Money>(money =>
                {
                    money.Init();
                    money.Drop(RandomPointOnCircleEdge(6f, centerPosion), 20f);
                });
            }
        }

        public void DynamicDrop(Vector3 centerPosion, Transform parent, int count)
        {
            DynamicDrop(centerPosion, count, parent);
        }

        private void DropXp(Vector3 centerPosion, int count)
        {
            for (int i = 0; i < count; i++)
            {
                _pool.Get<Money>(m =>
                {
                    m.Init();
                    m.Drop(RandomPointOnCircleEdge(6f, centerPosion));
                });
            }
        }

        private void DynamicDrop(Vector3 centerPosion, int count, Transform parent)
        {
            for (int i = 0; i < count; i++)
            {
                _pool.Get<Money>(m =>
                {
                    m.Init();
                    // Parenting comes first because Money.DynamicDrop tweens localPosition, so
                    // both points passed below are read in the parent's space.
                    m.transform.SetParent(parent);
                    // The ring offset is taken around the origin, turned into the parent's local
                    // space and added to the local centre.
                    var localPosition = centerPosion + parent.InverseTransformDirection(RandomPointOnCircleEdge(3, Vector3.zero));
                    // The end point lies 3 to 8 units further along local z and is reached over 1
                    // to 2.5 seconds.
                    m.DynamicDrop(localPosition, localPosition + new Vector3(0, 0, Random.Range(3f, 8f)), Random.Range(1, 2.5f));
                });
            }
        }

        private Vector3 RandomPointOnCircleEdge(float radius, Vector3 centerPositon) {
            // A unit-circle sample is normalized and then scaled, so the point lies on the edge,
            // not inside, and its y becomes world z. For example, direction (0.6, 0.8) at radius 6
            // gives the centre plus (3.6, 0, 4.8).
            var edgePoint = Random.insideUnitCircle.normalized * radius;
            return new Vector3(edgePoint.x, 0, edgePoint.y) + centerPositon;
        }

        public void ReturnAll()
        {
            _pool.ReturnAll();
        }
    }
}
