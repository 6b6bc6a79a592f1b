/*
 * Enum that chooses which objects to collect: all of them, those inside a volume, or only
 * children.
 */
namespace UnityEngine.AI;

public enum CollectObjects
{
	All,
	Volume,
	Children
}
