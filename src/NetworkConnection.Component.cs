using UnityEngine;

/// <summary>
/// Declares no fields or methods, so as a component it carries no state.
/// </summary>
public partial class NetworkConnection : MonoBehaviour
{
}
