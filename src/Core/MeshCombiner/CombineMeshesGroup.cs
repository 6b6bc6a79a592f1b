/*
 * Serializable pairing of a group name with an array of mesh renderers.
 */
using System;
using UnityEngine;

namespace Core.MeshCombiner
{
    [Serializable]
    public class CombineMeshesGroup
    {
        public string GroupName;
        public MeshRenderer[] MeshRenderers;
    }
}
