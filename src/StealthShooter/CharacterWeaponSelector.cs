/*
 * Binds one weapon type's weapon object to the hands rig: Select copies the hands' shell and shoot
 * positions onto the weapon, runs SetUp, then passes the weapon's transform to the hands.
 */
using System;
using Core;
using Sirenix.OdinInspector;
using UnityEngine;

namespace StealthShooter
{
    [Serializable]
    public class CharacterWeaponSelector
    {
        public WeaponType WeaponType;
        public CharacterWeapon CharacterWeapon;
        public Hands Hands;

        /// <summary>
        /// The "$foldoutName" in BoxGroup resolves to this value, so each selector's box is titled
        /// by its weapon type.
        /// </summary>
        private string foldoutName => WeaponType.ToString();

        [BoxGroup("$foldoutName")]
        [EnableIf(nameof(CharacterWeapon))]
        [Button] public void Select()
        {
            CharacterWeapon.shellPosition = Hands.ShellPosition;
            CharacterWeapon.shootPositions = Hands.ShootPositions;
            CharacterWeapon.SetUp();
            Hands.SetGun(CharacterWeapon.transform);
        }
    }
}
