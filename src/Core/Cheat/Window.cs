/*
 * Cheat menu window that puts elements either straight into its body or into nested groups named
 * by a slash-separated path. AddToGroup walks the path one segment at a time. At each level it
 * reuses a group cached in _groups under the cumulative path so far. For a missing level it
 * instantiates CheatManager's shared group prefab and moves it into the previous group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Cheat
{
    public class Window : CheatMenuElement
    {
        [SerializeField] private Text _title;
        [SerializeField] private Transform _body;
        
        /// <summary>
        /// Keyed by cumulative path, so each level of a nesting has its own entry, and each key
        /// gets a group only once for the window's lifetime.
        /// </summary>
        private Dictionary<string, Group> _groups = new();
        
        public string Title => _title.text;

        public void SetTitle(string title)
        {
            _title.text = title;
        }

        public void Add(Transform go)
        {
            go.SetParent(_body, false);
        }
        
        public void AddToGroup(string path, Transform go)
        {
            // For "Main/Sub" the loop looks up "Main/" first and then "Main/Sub", because a slash
            // is appended after every segment but the last.
            string[] segments = path.Split(@"/");
            string tmpSegentPath = "";

            Group thisGroup = null;
            
            for (int i = 0; i < segments.Length; i++)
            {
                tmpSegentPath += segments[i];
                
                if (i + 1 < segments.Length)
                {
                    tmpSegentPath += "/";
                }
                
                if(_groups.TryGetValue(tmpSegentPath, out Group group))
                {
                    thisGroup = group;
                    
                    continue;
                }

                // The prefab is created under the body first, so a group with no parent stays
                // there.
                var newGroup = Instantiate(CheatManager.Instance.GroupPrefab, _body);

                // A top-level group stays under this window's body; a nested one moves into its parent.
                thisGroup?.Add(newGroup.transform);
                
                newGroup.Init(tmpSegentPath);

                _groups.Add(tmpSegentPath, newGroup);
                
                thisGroup = newGroup;
            }
            
            // thisGroup is now the deepest group; even an empty path gives one segment and so one
            // group.
            thisGroup.Add(go);
        }
    }
}
