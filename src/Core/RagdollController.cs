/*
 * Controls a character's ragdoll bodies. It toggles the kinematic state of the child Rigidbodies,
 * pushes the hips with an impulse, and on a kill starts the visual effect that matches the
 * KillEffect. It then plays the effect's sound and a haptic impact.
 */
using StealthShooter;
using UnityEngine;

namespace Core
{
    public class RagdollController : MonoBehaviour
    {
        [SerializeField] private CharacterHips _characterHips;

        private Rigidbody[] _rigidBodies;

        public CharacterHips CharacterHips => _characterHips;
        /// <summary>
        /// The Rigidbodies are looked up on first use, inactive children included, and then cached,
        /// so bodies added later are not picked up.
        /// </summary>
        public Rigidbody[] RigidBodies => _rigidBodies ??= GetComponentsInChildren<Rigidbody>(true);
        public bool IsNeedControlPosition { get; set; }

        public void SetRigidBodiesKinematic(bool isKinematic = true)
        {
            foreach (var rb in RigidBodies)
                rb.isKinematic = isKinematic;
        }

        public void AddForce(Vector3 force)
        {
            // This needs a Rigidbody on the CharacterHips object; Impulse applies the force as an
            // instant change in momentum.
            _characterHips.GetComponent<Rigidbody>().AddForce(force, ForceMode.Impulse);
        }

        public void PlayEffect(AnimatorController animatorController, EnemyBase enemyBase, KillEffect killEffect,
            Vector3 hitPosition, Vector3 direction, bool isPlaySound = true)
        {
            switch (killEffect)
            {
                case KillEffect.Freese:
                    enemyBase.ActivateIce(true);
                    break;
                case KillEffect.Electro:
                    enemyBase.ActivateElectroBody();
                    break;
                case KillEffect.Cupid:
                    enemyBase.ActivateLove(hitPosition);
                    break;
                case KillEffect.Poison:
                    enemyBase.StartPoisonEffect(hitPosition, true);
                    break;
                case KillEffect.NANO:
                    enemyBase.StartNanoEffect(hitPosition);
                    break;
                default:
                    // Effects without a branch of their own move the shared hit particle to the
                    // hit point before it plays.
                    enemyBase.HitParticle.transform.position = hitPosition;
                    enemyBase.HitParticle.Play();
                    break;
            }

            // The caller can skip the sound; the haptic call is made whenever a TapticManager
            // exists.
            if (isPlaySound)
                AudioManager.Instance.PlaySound(GetKillSound(killEffect));
            TapticManager.Instance?.CallTaptic(TapticType.Impact);
        }

        /// <summary>
        /// This mirrors the switch above, so effects with no sound of their own get the default
        /// sound.
        /// </summary>
        private static SoundKillEffect GetKillSound(KillEffect killEffect) => killEffect switch
        {
            KillEffect.Freese => SoundKillEffect.Frost,
            KillEffect.Electro => SoundKillEffect.Electro,
            KillEffect.Cupid => SoundKillEffect.Cupid,
            KillEffect.Poison => SoundKillEffect.Poison,
            KillEffect.NANO => SoundKillEffect.Nano,
            _ => SoundKillEffect.Default,
        };
    }
}
