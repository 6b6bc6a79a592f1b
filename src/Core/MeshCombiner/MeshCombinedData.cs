/*
 * Asset, created from the editor's Create menu, holding a list of meshes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.MeshCombiner
{
    [CreateAssetMenu(menuName = ConstCore.MENU_ROOT + "Create Mesh Combined Data")]
    public class MeshCombinedData : ScriptableObject
    {
        public List<Mesh> Meshes;
    }
}
