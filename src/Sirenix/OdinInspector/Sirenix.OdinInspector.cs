/*
 * Attribute that declares an Odin property group under the given group id.
 */
namespace Sirenix.OdinInspector;

public class InfoFoldoutGroup : PropertyGroupAttribute
{
	private string Name;

	public InfoFoldoutGroup(string groupId) : base(groupId)
	{
	}
}
