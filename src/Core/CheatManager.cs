/*
 * Runs a debug menu on its own canvas as a persistent singleton. Start creates the root window
 * with a Next level button, and the Space key toggles the whole canvas. The static AddButton,
 * AddSpace and AddTitle find a window by title and put a new element into one of its groups by
 * path. BuildCanvas loads Window and Group assets from Resources, makes a window per asset, and
 * adds a root-window button that opens it. The background button hides non-root windows, and
 * Enable and Disable keep GameManager informed of whether the menu is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Cheat;
using StealthShooter;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Button = Core.Cheat.Button;
using Space = Core.Cheat.Space;

namespace Core
{
    public class CheatManager : SerializedMonoBehaviour
    {
        /// <summary>
        /// Canvas holding every window; its active state is the menu's visibility.
        /// </summary>
        [SerializeField] private Canvas _rootCancas;
        [SerializeField] private UnityEngine.UI.Button _backgroundButton;
        
        [SerializeField] private Window _windowPrefab;
        [SerializeField] private Group _groupPrefab;
        [SerializeField] private Button _buttonPrefab;
        [SerializeField] private Space _spacePrefab;
        [SerializeField] private Title _titlePrefab;

        private bool _activatedCheatMenu = false;
        
        private const string _rootWindowName = "Cheat Menu";
        

        /// <summary>
        /// Window title to group path segments. BuildCanvas joins a title's list with a slash to
        /// place that window's entry button in the root window.
        /// </summary>
        [SerializeField] private Dictionary<string,List<string>> _hieractory;

        [SerializeField] private Dictionary<string, Action> _hieractoryActions;
        /// <summary>
        /// Key code to group path, filled by AddButton when a key code is given.
        /// </summary>
        [SerializeField] private Dictionary<KeyCode, string> _keycodeActionsPath;

        /// <summary>
        /// Windows looked up by title in AddButton, AddSpace and AddTitle.
        /// </summary>
        [SerializeField] private List<Window> _windows;


        public Group GroupPrefab { get { return _groupPrefab; } }

        public static CheatManager Instance { get; private set; }
        private void Awake()
        {
            if(Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Creates the root window that BuildCanvas keeps and that entry buttons go into. AddButton
        /// and the other static adders need this to have run, as they search _windows.
        /// </summary>
        private void Start()
        {
            Window rootWindow = Instantiate(_windowPrefab, _rootCancas.transform);

            rootWindow.SetTitle(_rootWindowName);
            (_windows ??= new List<Window>()).Add(rootWindow);
            // The action hides the menu before advancing, so IsCheatMenuOpen is already false when
            // the next level starts.
            AddButton(buttonText: "Next level", action: () => { Disable(); GameManager.Instance.NextLevel(); });

        }

        private void Update()
        {
            // Each Space press flips the flag and Enable applies it, so the same call both shows
            // and hides the canvas.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                _activatedCheatMenu = !_activatedCheatMenu;
                Enable();
            }
        }

        public static void AddButton(string window = _rootWindowName ,string groupPath = "",
            string buttonText = "Button" , Action action = null , KeyCode? keyCode = null)
        {
            // Find returns null if no window has this title, and the w.Title check then throws
            // NullReferenceException.
            Window w = CheatManager.Instance._windows.Find(w  => w.Title == window);
            
            // Every added button registers one more background listener; any background click
            // hides this window, except the root window, which the Space key shows and hides.
            if (w.Title != _rootWindowName)
                Instance._backgroundButton.onClick.AddListener(() => w.gameObject.SetActive(false));

            Button b = Instantiate(Instance._buttonPrefab);

            
            w.AddToGroup(groupPath, b.transform);

            b.Init(buttonText, action);
            
            // Dictionary.Add throws ArgumentException if the key is already registered. The stored
            // value is the group path, not the action.
            if(keyCode != null)
                Instance._keycodeActionsPath.Add(keyCode.Value , groupPath);
        }

        /// <summary>
        /// Same lookup as AddButton, but no background listener is added. The spacer goes into the
        /// group path with a default size of 5.
        /// </summary>
        public static void AddSpace(string window = _rootWindowName ,string groupPath = "" , float space = 5f)
        {
            Window w = CheatManager.Instance._windows.Find(w  => w.Title == window);
            
            Space s = Instantiate(Instance._spacePrefab);
            
            w.AddToGroup(groupPath, s.transform);
            s.SetSpace(space);
        }

        public static void AddTitle(string window = _rootWindowName, string groupPath = "" ,
            string title = "Title")
        {
            Window w = CheatManager.Instance._windows.Find(w  => w.Title == window);
            
            Title t = Instantiate(Instance._titlePrefab);
            
            w.AddToGroup(groupPath, t.transform);
            t.SetTitle(title);
        }


        public static void BuildCanvas()
        {
            // Group assets are set active for the first pass over the Window assets and set
            // inactive again after it.
            var groups = Resources.LoadAll<Group>("");
            foreach (var prefab in groups)
            {
                prefab.gameObject.SetActive(true);
            }
            var menus = Resources.LoadAll<Window>("");
            Dictionary<string, Window> hieractoryToWindow = new Dictionary<string, Window>();

            CheatManager cheatManager = CheatManager.Instance;
            // Only the root window made in Start is kept, as every entry button goes into it.
            cheatManager._windows = cheatManager._windows.FindAll(w => w.Title == _rootWindowName);
             
            foreach(var menu in menus)
            {
                Window w = Instantiate(cheatManager._windowPrefab, cheatManager._rootCancas.transform);
                w.SetTitle(menu.name);
                w.gameObject.SetActive(false);
                // Add throws ArgumentException if two Window assets share a name.
                hieractoryToWindow.Add(menu.name , w);

                if (w.Title == _rootWindowName)
                    continue;

                cheatManager._backgroundButton.onClick.AddListener(() => w.gameObject.SetActive(false));
                cheatManager._windows.Add(w);

                Button button = Instantiate(cheatManager._buttonPrefab);

                    cheatManager._hieractory.TryGetValue(w.Title , out List<string> path);
                    
                    // A title missing from _hieractory gets one empty segment, so String.Join
                    // yields an empty group path. A list such as Player, Weapons gives
                    // Player/Weapons.
                    if(path == null)
                        path = new List<string>() {""};
                    
                    
                AddButton(_rootWindowName, String.Join("/", path), menu.name,
                    () => w.gameObject.SetActive(true));
            }
            
            foreach (var group in groups)
            {
                group.gameObject.SetActive(false);
            }
            
            // A second set of windows is made per asset. The indexer overwrites the first pass's
            // entry for the same name instead of throwing.
            foreach (var menu in menus)
            {
                Window w = Instantiate(cheatManager._windowPrefab, cheatManager._rootCancas.transform);
                w.SetTitle(menu.name);
                w.gameObject.SetActive(false);
                hieractoryToWindow[menu.name] = w;

                if (w.Title == _rootWindowName)
                    continue;

                cheatManager._backgroundButton.onClick.AddListener(() => w.gameObject.SetActive(false));
                cheatManager._windows.Add(w);
            }
        }

        /// <summary>
        /// Mirrors _activatedCheatMenu to the canvas and to GameManager, so the game can tell the
        /// menu is open.
        /// </summary>
        private void Enable()
        {
            _rootCancas.gameObject.SetActive(_activatedCheatMenu);
            GameManager.Instance.IsCheatMenuOpen = _activatedCheatMenu;
        }
        
        private void Disable()
        {
            // Resetting the flag means the next Space press opens the menu again.
            _activatedCheatMenu = false;
            
            _rootCancas.gameObject.SetActive(false);
            // Clears the root title's path list in _hieractory in place, if there is one.
            _hieractory.TryGetValue(_rootWindowName, out List<string> path);
            if(path != null)
                path.Clear();
            
            GameManager.Instance.IsCheatMenuOpen = _activatedCheatMenu;
        }
    }
}
