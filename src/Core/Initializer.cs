using Core.Settings;
using Core.Systems;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Scene component that starts the services its InitializeSettingsManager lists, on Awake, before the
    /// game starts: each manager whose flag is on and that isn't there yet, then every ServiceInitializer.
    /// </summary>
    public class Initializer : MonoBehaviour
    {
        [SerializeField] private InitializeSettingsManager _settings;

        private void Awake()
        {
            Create<InputController>(_settings.InputController);
            Create<TapticManager>(_settings.TapticManager);
            Create<NetworkConnection>(_settings.NetworkConnection);
            if (_settings.CheatManager && (Application.isEditor || _settings.IsIncludeCheatManagerInBuild)
                && _settings.CheatManagerPrefab != null && CheatManager.Instance == null)
                Instantiate(_settings.CheatManagerPrefab);

            _settings.ServiceInitializers.ForEach(service => service.StartLoad());
        }

        private static void Create<T>(bool isOn) where T : MonoBehaviour
        {
            if (isOn && FindObjectOfType<T>() == null)
                new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}
