/*
 * Walks a guard through patrol points and pauses at each one, chaining DOTween delayed calls
 * rather than polling the agent. StartModifier rebuilds the point list, sends the agent to the
 * point at the stored index and waits the estimated travel time. WaitMovement then faces the next
 * point, waits _delayStay and sends the agent on, and WalkTo schedules the next WaitMovement the
 * same way. Every step stores its tween in _waitForMovement, so Stop or a new StartModifier breaks
 * the chain by killing it. ChangeIndex moves the shared index after each new destination is set.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Core;
using DG.Tweening;
using System;

namespace StealthShooter
{
[System.Serializable]
public class EnemyMovement : IEnemyModifier
{
    [SerializeField] private Transform _parentPath;

    [SerializeField] private ModifierLoopType _modifierLoopType;
    [SerializeField] private float _delayStay;

    private Enemy _enemy;

    private List<Transform> _path;
    private Tween _waitForMovement;
    /// <summary>
    /// Index of the point the next destination comes from; it is kept across Stop and
    /// StartModifier.
    /// </summary>
    private int _indexCurrentPoint;
    /// <summary>
    /// Step added to the index: 1 going forward, -1 once a Single path turns back.
    /// </summary>
    private int _additionValue;

    public ModifierLoopType ModifierLoopType => _modifierLoopType;
    public Transform ParentPath => _parentPath;

    public void Init(Enemy enemy, AnimatorController animatorController)
    {
        _enemy = enemy;
    }

    public void StartModifier(bool isNeedDelay)
    {
        float delay = _delayStay;
        _additionValue = 1;

        _waitForMovement.Kill();
        SetPath();

        Transform currentPoint = _path[_indexCurrentPoint];
        // Targets keep the guard's own height, so the travel distance and LookAt ignore the height
        // of the points.
        Vector3 CurrentPosition = new Vector3(currentPoint.position.x, _enemy.transform.position.y, currentPoint.position.z);

        _enemy.SetAgentDestination(CurrentPosition);
        ChangeIndex();
             
        if (isNeedDelay == false) { delay = 0f; }

        // The wait is travel time at the guard's speed minus the start delay, in scaled time as the
        // agent walks; if the delay exceeds it the wait is zero or negative and ends at once.
        _waitForMovement =  DOVirtual.DelayedCall((Vector3.Distance(_enemy.transform.position, CurrentPosition) / _enemy.Speed) - delay,
            () => WaitMovement(_path[_indexCurrentPoint], currentPoint), false);
    }

    /// <summary>
    /// currentPoint is the point to head for next, and lastPointt is the one just reached.
    /// </summary>
    private void WaitMovement(Transform currentPoint, Transform lastPointt)
    {   
         Vector3 CurrentPosition = new Vector3(currentPoint.position.x, _enemy.transform.position.y, currentPoint.position.z);

         Vector3 lastPosition = new Vector3(lastPointt.position.x, _enemy.transform.position.y, lastPointt.position.z);

        bool checkLoop = _modifierLoopType == ModifierLoopType.Single && _additionValue == -1;


        _enemy.transform.LookAt(CurrentPosition);

        if (checkLoop == false)
        {
            _waitForMovement = DOVirtual.DelayedCall(_delayStay, () =>
            {
                _enemy.SetAgentDestination(CurrentPosition);
                ChangeIndex();
                _waitForMovement = WalkTo(CurrentPosition, currentPoint);
            });
        }
        else
        {
            _waitForMovement = DOVirtual.DelayedCall(_delayStay, () =>
            {
                _enemy.SetAgentDestination(lastPosition);
                ChangeIndex();
                _waitForMovement = WalkTo(lastPosition, lastPointt);
            });
        }
        
    }

    private Tween WalkTo(Vector3 position, Transform point) =>
        DOVirtual.DelayedCall(Vector3.Distance(_enemy.transform.position, position) / _enemy.Speed,
            () => WaitMovement(_path[_indexCurrentPoint], point), false);

    public void Stop() { _waitForMovement.Kill(); }

    /// <summary>
    /// With three points, a Single path's index runs 0,1,2,1,0 and then stays at 0, because the
    /// step stays -1 and -1 is reset to 0. Other types step 0,1,2,0. StartModifier sets the step
    /// back to 1.
    /// </summary>
    private void ChangeIndex()
    {
        if (_indexCurrentPoint >= (_path.Count - 1) && _modifierLoopType == ModifierLoopType.Single)
        {
            _additionValue = -1;
        }

        _indexCurrentPoint += _additionValue;

        if (_indexCurrentPoint > _path.Count - 1 || _indexCurrentPoint < 0)
        {
            _indexCurrentPoint = 0;
        }
    }

    private void SetPath()
    {
        _path = new List<Transform>();

        foreach (Transform t in _parentPath.GetComponentsInChildren<Transform>().Where(t => t.GetComponent<EnemyMovementPoint>() && t != _parentPath))
        {
            _path.Add(t);
        }
    }
}
}
