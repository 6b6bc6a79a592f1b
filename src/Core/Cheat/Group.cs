/*
 * Cheat menu group that keeps the path it was created for, shows a title and reparents added
 * elements under its body.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.Cheat
{
    public class Group : CheatMenuElement
    {
        [SerializeField] private Text _title;
        [SerializeField] private Transform _body;
        
        /// <summary>
        /// Cumulative path set by Window.AddToGroup, the same string Window uses as this group's
        /// key.
        /// </summary>
        public string Path { get; private set; }
        
        public void Init(string path)
        {
            Path = path;
        }
        
        public void SetTitle(string title)
        {
            _title.text = title;
        }
        
        public void Add(Transform go)
        {
            // Keeps its local position and scale, as Window.Add does.
            go.SetParent(_body, false);
        }
    }
}
