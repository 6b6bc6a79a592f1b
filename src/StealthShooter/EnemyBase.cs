/*
 * Drives an enemy's look: which model variant is visible, the hit effects (ice, electric flash,
 * love, poison, nano), the _Coloress shader value and the emotion icon above its head. Every
 * effect entry point first calls ResetKillEffects to restore default materials and hide props. All
 * but the electric one then start an emission fade through SetEmission, which kills whatever
 * emission fade was running. Emission and _Coloress changes write to the materials gathered from
 * every EnemyVisualData entry. ResetKillEffects is also bound to the parent Enemy's Died event
 * from Start until OnDestroy.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using Core;
using UnityEngine;
using Random = UnityEngine.Random;

namespace StealthShooter
{
    /// <summary>
    /// Groups the objects and material changers that make up one enemy variant; SelectVisual shows
    /// only the entries whose EnemyType matches.
    /// </summary>
    [Serializable]
    public struct EnemyVisualData
    {
        public EnemyType EnemyType;
        public GameObject[] VisualObjects;
        public EnemyVisualMaterialChanger[] MaterialChangers;

        /// <summary>
        /// Gives the entry's type as text, the enum member's name.
        /// </summary>
        private string _foldoutName => $"{EnemyType}";

        public void Select() { }
    }
    
    /// <summary>
    /// Awake looks for the Enemy on this object or a parent, and Start subscribes to it without a
    /// null check, so one must exist there.
    /// </summary>
    public class EnemyBase : MonoBehaviour
    {
        [SerializeField] protected FieldOfView                             _fieldOfView;
        [SerializeField] protected Animator                                _animator;
        [SerializeField] protected RagdollController                       _ragdollController;
        [SerializeField] protected ParticleSystem                          _alertParticle;
        [SerializeField] protected ParticleSystem                          _hitParticle;
        [SerializeField] protected TestEnemyChanger                        _testEnemyChanger;
        
        [Space(15f)]
        [SerializeField] protected Transform                               _hips;
        [SerializeField] protected Transform                               _headPoint;
        [SerializeField] protected SpriteRenderer                          _rank;
        [SerializeField] protected Emotion<EnemyEmotion>                   _emotion;
        /// <summary>
        /// Last value passed to SetColoress, used as the starting point of the next fade.
        /// </summary>
        [SerializeField] protected float                                   _coloressValue;
        
        [SerializeField] protected GameObject                              _ice;
        [SerializeField] protected ParticleSystem                          _freeseParticle;
        [SerializeField] protected Color                                   _freeseEnemyColor;
        
        [SerializeField] protected ParticleSystem                          _electroBodyParticle;
        
        [SerializeField] protected ParticleSystem                          _hitLoveParticle;
        [SerializeField] protected ParticleSystem                          _loveParticle;
        [SerializeField] protected Color                                   _cupidEnemyColor;
        
        [SerializeField] protected ParticleSystem                          _hitPoisonParticle;
        [SerializeField] protected GameObject                              _poisonPuddle;
        [SerializeField] protected Color                                   _poisonedEnemyColor;
        
        [SerializeField] protected ParticleSystem                          _hitNanoParticle;
        [SerializeField] protected ParticleSystem                          _nanoEffectParticle;
        
        [Space(15f)]
        [SerializeField] protected Color                                   _nanoEnemyColor;
        
        [SerializeField] protected EnemyVisualData[]                       _enemyVisualDatas;
        
        /// <summary>
        /// Killed before a new flash is built and by ResetKillEffects, so at most one flash runs.
        /// </summary>
        private Sequence _electroBodySequence;
        /// <summary>
        /// Kept so a new SetColoress call can kill the fade still running.
        /// </summary>
        private Tween _coloressTween;
        /// <summary>
        /// Holds the sequence built by the latest non-instant SetEmission call.
        /// </summary>
        private Tween _emissionTween;
        private Vector3 _poisonPuddleScale;
        
        public FieldOfView FieldOfView  => _fieldOfView;
        public Animator    Animator     => _animator;
        public RagdollController RagdollController => _ragdollController;
        public ParticleSystem AlertParticle => _alertParticle;
        public ParticleSystem HitParticle  => _hitParticle;
        public TestEnemyChanger TestEnemyChanger => _testEnemyChanger;
        public Transform HeadPoint => _headPoint;
        public SpriteRenderer Rank => _rank;
        public Enemy Enemy { get; private set; }
        public EnemyEmotion CurrentEmotion { get; private set; } = EnemyEmotion.Default;
        
        private void Awake() => Enemy = GetComponentInParent<Enemy>();

        private void Start()
        {
            Enemy.Died += ResetKillEffects;
        }

        private void OnDestroy()
        {
            // Unity's overloaded null check also skips the unsubscribe when the Enemy is already
            // destroyed.
            if (Enemy != null)
                Enemy.Died -= ResetKillEffects;
        }

        /// <summary>
        /// Every entry is visited: objects of matching entries are shown and all others hidden, so
        /// several entries with the same type all show, and an unmatched type hides everything.
        /// </summary>
        public void SelectVisual(EnemyType enemyType)
        {
            foreach (var visualData in _enemyVisualDatas)
            {
                bool isCurrentType = visualData.EnemyType == enemyType;
                
                foreach (var visual in visualData.VisualObjects)
                    visual.SetActive(isCurrentType);

                if (!isCurrentType)
                    continue;

                // Assigning sharedMaterial makes the renderers use the changer's Material itself,
                // so later SetColor/SetFloat calls on that material reach all of them.
                foreach (var materialChanger in visualData.MaterialChangers)
                    materialChanger.Renderers.ForEach(renderer => renderer.sharedMaterial = materialChanger.Material);
            }
        }

        public void ActivateIce(bool isNeedIceRock)
        {
            ResetKillEffects();
            
            var emission = _freeseParticle.emission;
            // The particle's emission module is switched on only when an ice rock is wanted; the
            // ice object below is shown in both cases.
            emission.enabled = isNeedIceRock;
            
            _ice.SetActive(true);
            SetEmission(_freeseEnemyColor);
        }
        
        public void ActivateElectroBody()
        {
            ResetKillEffects();
            
            _electroBodySequence?.Kill();
            
            _electroBodySequence = DOTween.Sequence();

            // Halfway between the freeze color and white, scaled by 3.5 to give an HDR glow
            // brighter than 1.
            UnityEngine.Color endColor   = Color.Lerp(_freeseEnemyColor, Color.white, 0.5f) * 3.5f;
            
            const float duration = 0.3f;
            float       speed    = 2.5f;
            
            // Every flash starts at the beginning and every return once the flash is done, so the
            // materials flash together.
            foreach (var visualData in _enemyVisualDatas)
                foreach (var materialChanger in visualData.MaterialChangers)
                {
                    // Read when the method is called, so the return tweens end at the values the
                    // material had before the flash.
                    var baseValue   = materialChanger.Material.GetColor("_EmissionColor");
                    var baseEmValue = materialChanger.emissionValue;
                    
                    // The flash-up tweens take duration / speed = 0.12 seconds, and the return
                    // tweens take duration * speed = 0.75.
                    _electroBodySequence.Insert(0f, DOTween.To(() => materialChanger.Material.GetColor("_EmissionColor"), x =>
                            materialChanger.Material.SetColor("_EmissionColor", x), endColor, duration / speed)
                       .SetLink(gameObject));
                    
                    _electroBodySequence.Insert(0f, DOTween.To(() => materialChanger.emissionValue, x =>
                            materialChanger.emissionValue = x,  0.9f, duration / speed)
                       .SetLink(gameObject));
                    
                    _electroBodySequence.Insert(duration / speed, DOTween.To(() => materialChanger.Material.GetColor("_EmissionColor"), x =>
                            materialChanger.Material.SetColor("_EmissionColor", x), baseValue, duration * speed)
                       .SetLink(gameObject));
                    
                    _electroBodySequence.Insert(duration / speed, DOTween.To(() => materialChanger.emissionValue, x =>
                            materialChanger.emissionValue = x, baseEmValue, duration * speed)
                       .SetLink(gameObject));
                }

            // Both tweens read their start from this local, which never changes. With a stored
            // value of 0, the first runs 0 to -1 over 0.12 s and the second 0 to 1 over 0.75 s.
            // Each step passes the value to SetColoress, which eases the shader value toward it
            // and stores it.
            float startCollores = _coloressValue;
            
            _electroBodySequence.Insert(0f, DOTween.To(() => startCollores, x =>
                    SetColoress(x), -1f, duration / speed)
               .SetLink(gameObject));
            
            _electroBodySequence.Insert(duration / speed, DOTween.To(() => startCollores, x =>
                    SetColoress(x), 1f, duration * speed)
               .SetLink(gameObject));
        }
        
        public void ActivateLove(Vector3 hitPosition)
        {
            ResetKillEffects();
            
            // The particle is moved to the hit point and turned to face the head.
            _loveParticle.transform.position = hitPosition;
            _loveParticle.transform.LookAt(_headPoint.position);
            
            _loveParticle.Play();
            
            SetEmission(_cupidEnemyColor);
        }

        public void StartPoisonEffect(Vector3 hitPosition, bool isNeedPuddle)
        {
            ResetKillEffects();
            
            // The puddle is shown only when asked for and otherwise hidden, even if it was
            // visible.
            _poisonPuddle.SetActive(isNeedPuddle);
            
            SetEmission(_poisonedEnemyColor);
        }
        
        public void StartNanoEffect(Vector3 hitPosition)
        {
            ResetKillEffects();
            
            _nanoEffectParticle.transform.position = hitPosition;
            _nanoEffectParticle.transform.LookAt(_headPoint.position);
            
            _nanoEffectParticle.Play();

            // With alpha 0 the instant emission below writes a zero-alpha color; ResetKillEffects
            // restores alpha 1.
            _nanoEnemyColor.a = 0f;

            // Indexes the array by the numeric value of EnemyType.Simple, so the entry at that
            // index must be the Simple type's visual data. The array must be at least that long.
            foreach (var materialChanger in _enemyVisualDatas[(int)EnemyType.Simple].MaterialChangers)
                materialChanger.ChangeRenderersMaterial(materialChanger.SimpleMaterial);
            
            // Instant, so the color is written at once and no fade runs.
            SetEmission(_nanoEnemyColor, isInst: true);
        }

        /// <summary>
        /// With the default emissionValue of 1, each material goes from black up to color in 0.3 s,
        /// down to half color by 0.9 s, then to half its starting color and back up to that color
        /// by 1.5 s.
        /// </summary>
        private void SetEmission(Color color, float emissionValue = 1f, bool isInst = false)
        {
            _emissionTween?.Kill();
            // One sequence holds every material's tweens, so the next call kills them all.
            Sequence emissionSequence = DOTween.Sequence().SetLink(gameObject);
            _emissionTween = emissionSequence;

            List<Material> skinnedMaterials = GetSkinnedMaterials();

            foreach (var mat in skinnedMaterials)
            {
                // Per material, so each material's three tweens share one progress value.
                float em = 0f;
                
                // The color the material had before this call, used by the last tween to restore
                // it.
                Color baseColor = mat.GetColor("_EmissionColor");

                if (isInst)
                {
                    // In instant mode nothing is added to the sequence; it stays empty.
                    mat.SetColor("_EmissionColor", color * emissionValue);
                    
                    continue;
                }
                
                // The three run one after another, each from the value the last one reached.
                emissionSequence.Insert(0f, DOTween.To(() => em, x =>
                        mat.SetColor("_EmissionColor", color * emissionValue * (em = x)),
                    emissionValue,
                    1f * 0.3f)
                   .SetLink(gameObject));
                
                emissionSequence.Insert(1f * 0.3f, DOTween.To(() => em, x =>
                        mat.SetColor("_EmissionColor", color * emissionValue * (em = x)),
                    emissionValue * 0.5f,
                    2f * 0.3f)
                   .SetLink(gameObject));
                
                // Switches from the target color to the saved base color, so the pulse ends on the
                // material's earlier emission times emissionValue squared.
                emissionSequence.Insert(3f * 0.3f, DOTween.To(() => em, x =>
                        mat.SetColor("_EmissionColor", baseColor * emissionValue * (em = x)),
                    emissionValue,
                    2f * 0.3f)
                   .SetLink(gameObject));
            }
        }

        /// <summary>
        /// Writes the _Coloress shader float on every material, at once or as a 0.5 s fade.
        /// </summary>
        public void SetColoress(float value = 1f, bool isInst = false)
        {
            _coloressTween?.Kill();

            List<Material> skinnedMaterials = GetSkinnedMaterials();

            float startCollores = _coloressValue;
            
            if (isInst)
            {
                foreach (var mat in skinnedMaterials)
                    mat.SetFloat("_Coloress", value);
                
                _coloressValue = value;
                
                return;
            }
            
            // The tween starts from the last value set, so the fade runs from it to the new one.
            _coloressTween = DOTween.To(() => startCollores, f =>
            {
                foreach (var mat in skinnedMaterials)
                    mat.SetFloat("_Coloress", f);
            }, value, 0.5f);
            
            // Stored at once, before the fade ends, so a call made mid-fade starts from this
            // target, not from the value shown.
            _coloressValue = value;
        }

        /// <summary>
        /// Builds a new list each call, including materials of variants that are hidden; a material
        /// shared by several changers appears once per changer.
        /// </summary>
        private List<Material> GetSkinnedMaterials()
        {
            List<Material> materials = new List<Material>();
            
            foreach (var visualData in _enemyVisualDatas)
                foreach (var materialChanger in visualData.MaterialChangers)
                    materials.Add(materialChanger.Material);

            return materials;
        }
        
        public void SetEmotionData(Emotion<EnemyEmotion> emotion)
        {
            // Replaces the sprite set used by SetEmotion.
            _emotion = emotion;
        }

        /// <summary>
        /// Shows the emotion icon and fires the Enemy_Rage animator trigger for each accepted
        /// change; without a detected sprite nothing happens at all.
        /// </summary>
        public void SetEmotion(EnemyEmotion emotion)
        {
            const string styleName = "Rage";
            
            if (_emotion.DetectedSprite == null)
                return;

            // Repeating the current emotion does nothing, so the icon pop doesn't replay. Once
            // Alert, the enemy never drops back to Default here.
            if (CurrentEmotion == emotion || (CurrentEmotion == EnemyEmotion.Alert && emotion == EnemyEmotion.Default))
                return;
            
            if (styleName.Trim() != "")
            {
                // The hash is computed from the string on each call.
                _animator.SetTrigger(Animator.StringToHash("Enemy_" + styleName));
            }
            
            CurrentEmotion = emotion;
            
            // Any emotion other than Default shows the detected sprite.
            _rank.sprite = emotion == EnemyEmotion.Default ? _emotion.DefaultSprite :_emotion.DetectedSprite;
            _rank.enabled = true;
            
            // The current scale is read as the target, then the icon pops from zero up to it in
            // 0.25 s.
            Vector3 rankScale = _rank.transform.localScale;
            _rank.transform.localScale = Vector3.zero;
            _rank.transform.DOScale(rankScale, 0.25f).SetLink(gameObject);
        }

        /// <summary>
        /// Restores each changer's default material and base emission, puts the nano color's alpha
        /// back, and hides the ice and puddle. It does not stop particles or the _Coloress fade.
        /// </summary>
        public void ResetKillEffects()
        {
            _electroBodySequence?.Kill();

            foreach (var visualData in _enemyVisualDatas)
                foreach (var materialChanger in visualData.MaterialChangers)
                {
                    materialChanger.ChangeRenderersMaterial(materialChanger.DefaultMaterial);

                    foreach (var renderer in materialChanger.Renderers)
                    {
                        var baseValue = materialChanger.BaseEmValue;
                        
                        // A Color built from three values has alpha 1, so the base emission's
                        // alpha is not copied.
                        renderer.sharedMaterial.SetColor("_EmissionColor",
                            new Color(baseValue.r, baseValue.g, baseValue.b));
                    }
                }
            
            _nanoEnemyColor.a = 1f;
            
            // Starts a non-instant emission pulse; an effect method calling SetEmission right
            // after kills it, so only that effect's color plays.
            SetEmission(_nanoEnemyColor);
            
            _ice.SetActive(false);
            _poisonPuddle.SetActive(false);
        }
    }
}
