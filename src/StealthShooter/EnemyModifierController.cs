/*
 * Converts the serialized modifier data list into live IEnemyModifier objects and leaves out
 * entries whose conversion returns null; each call builds a new list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Core;
using System.Linq;

namespace StealthShooter
{
    [Serializable]
    public class EnemyModifierController
    {
        [SerializeField] private EnemyModiffire _addModifireType;

        [SerializeField, Space]
        public List<EnemyModiffiresData> EnemyModifiers;


        public List<IEnemyModifier> GetIEnemyModifiers()
        {
            return EnemyModifiers.Select(mod => mod.GetIEnemyModifire()).Where(m => m != null).ToList();
        }
    }
}
