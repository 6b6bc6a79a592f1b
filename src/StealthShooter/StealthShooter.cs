/*
 * Serializable data containers and small types for a stealth shooter, covering spawn chances, car
 * spawning, daily rewards, enemy ranks and materials, skins and wheels. Most of them are plain
 * structs that are filled in through the Unity Inspector and carry no behaviour.
 * BuferEnemyInEditor keeps one static slot that holds a copied set of enemy component references.
 * EnemyVisualMaterialChanger holds the main logic. It lazily caches the first renderer's material,
 * and when the material changes it assigns the new one to every renderer and then makes all of
 * them share the first renderer's instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace StealthShooter;

[Serializable]
public struct BonusLevelSpawnerData
{
	public Core.Pool Pool;

	/// <summary>
	/// Chance is a percentage; the Range attribute limits it to 0–100 only in the Inspector, so
	/// code can still assign values outside that range.
	/// </summary>
	[Range(0f, 100f)]
	public float Chance;
}

[Serializable]
public struct BonusLevelWithCarObjectsData
{
	public CarBot[] Cars;

	[Range(0f, 100f)]
	public float Chance;
}

[Serializable]
public struct BonusLevelWithCarSpawnerData
{
	public Transform SpawnPoint;

	public Transform DestinationPoint;

	public DG.Tweening.Tween DelaySpawnTween;

	public Vector2 RangeSpawnTime;
}

public static class BuferEnemyInEditor
{
	/// <summary>
	/// Static, so every caller sees the same single copy, and each new copy replaces the previous
	/// one.
	/// </summary>
	public static CopyEnemyInEditor CopyedEnemyInEditor;
}

internal struct ChanceData
{
	public Action OnSelected;

	public Vector2 Range;
}

internal struct ChanceData<T>
{
	public T Value;

	public Vector2 Range;
}

public class CopyEnemyInEditor
{
	public Animator Animator;

	public FieldOfView FieldOfView;

	public NavMeshAgent Agent;

	public Rigidbody Rigidbody;

	public Core.RagdollController RagdollController;

	public ParticleSystem AlertParticle;

	public ParticleSystem HitParticle;

	public bool IsUseModifires;

	public List<GameObject> EnemyModifiersObject;
}

[Serializable]
public struct DailyRewardData
{
	public Core.DailyRewardType RewardType;

	public int XpCount;

	public Core.KillEffect Bow;

	public Core.HandType Hands;

	public string RewardText;
}

[Serializable]
public struct EmotionData<T>
{
	public Texture Texture;

	public T EmotionType;
}

[Serializable]
public struct EnemyMaterialDataForRandom
{
	public Material Material;

	public Emotion<Core.EnemyEmotion> Emotions;

	/// <summary>
	/// Allocates a new one-element array on each read.
	/// </summary>
	public Material[] GetEnemyMaterials => new[] { Material };
}

[Serializable]
public struct EnemyRandomMaterialsData
{
	public string Name;

	public Material[] Materials;
}

[Serializable]
public struct EnemyRankData
{
	public int DropXpCount;

	public Sprite RankIcon;

	public float ForceMultiplier;

	public float DistanceForPressingButton;
}

[Serializable]
public class EnemyVisualMaterialChanger
{
	public Renderer[] Renderers;

	public Material material;

	public Material SimpleMaterial;

	public float emissionValue;

	private Material _material;

	public Material DefaultMaterial => material;

	/// <summary>
	/// Reads the emission colour from the serialized material, not from the cached instance.
	/// </summary>
	public Color BaseEmValue => material.GetColor("_EmissionColor");

	public Material Material
	{
		// The first read caches Renderers[0].material, which Unity gives back as a per-renderer
		// instance; if Renderers is empty, the indexing throws.
		get => _material ??= Renderers[0].material;
		set => _material = value;
	}

	public void ChangeRenderersMaterial(Material newMaterial)
	{
		foreach (var renderer in Renderers)
			renderer.material = newMaterial;

		// Reads back through Renderers[0].material, so the cache holds that renderer's instance
		// rather than newMaterial itself.
		Material = Renderers[0].material;
		// The renderers share the one instance, so effects on Material reach them all.
		foreach (var renderer in Renderers)
			renderer.sharedMaterial = Material;
	}
}

[CreateAssetMenu(menuName = "Data/GamePreviewData")]
public class GamePreviewData : ScriptableObject
{
	[HideInInspector]
	public RenderTexture Preview;

	public GameObject CameraPrefab;
}

public interface IEnemyModifier
{
	void Init(Enemy enemy, Core.AnimatorController animatorController);

	void StartModifier(bool isNeedDelay);

	void Stop();
}

public interface IInteract
{
	void Interact(Vector3 hitPosition);
}

[Serializable]
internal struct MultiplierContainer
{
	public Vector2 AngleDiapason;

	public float MultiplyValue;
}

[Serializable]
public struct SkinSelectorData
{
	public Core.KillEffect KillEffect;

	public GameObject[] Visuals;
}

[Serializable]
public struct SkinSelectorData<T>
{
	public T Type;

	public GameObject[] Visuals;
}

public class Terminator : MonoBehaviour
{
	[SerializeField]
	private Enemy _enemy;
}

[Serializable]
internal struct TestEnemyData
{
	public Core.TestEnemies TestEnemies;

	public Material Material;

	public Material MaterialAfterDeath;

	public SkinnedMeshRenderer Character;
}

[Serializable]
public struct WheelData
{
	public WheelCollider WheelCollider;

	public Transform Visual;

	public Wheel Wheel;
}
