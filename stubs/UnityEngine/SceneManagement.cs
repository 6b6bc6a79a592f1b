// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene) and AsyncOperation: scenes are builder callbacks the host registers; loading one destroys every root object not kept by DontDestroyOnLoad and runs the builder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal readonly int buildIndex;

        internal AsyncOperation(int buildIndex)
        {
            this.buildIndex = buildIndex;
        }

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int buildIndex, string name)
        {
            this.buildIndex = buildIndex;
            this.name = name;
        }

        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        private static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        private static Scene active = new Scene(-1, null);
        private static int? pendingLoad;

        public static void Register(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = (name, build);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (!scenes.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not registered.");
                return;
            }
            // Outside a player-loop step the scene is built at once, unlike Unity, where LoadScene
            // completes on the next frame; inside a step it waits for EndOfFrame.
            if (PlayerLoop.InStep) pendingLoad = sceneBuildIndex;
            else Load(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (!scenes.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not registered.");
                return null;
            }
            var operation = new AsyncOperation(sceneBuildIndex);
            loading.Add(operation);
            return operation;
        }

        internal static void EndOfFrame()
        {
            foreach (AsyncOperation operation in loading.ToArray())
            {
                if (operation.progress < 0.9f)
                {
                    operation.progress = 0.9f;
                }
                else if (operation.allowSceneActivation)
                {
                    loading.Remove(operation);
                    Load(operation.buildIndex);
                    operation.progress = 1f;
                    operation.isDone = true;
                }
            }
            if (pendingLoad.HasValue)
            {
                int index = pendingLoad.Value;
                pendingLoad = null;
                Load(index);
            }
        }

        private static void Load(int buildIndex)
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) ObjectLifecycle.DestroyNow(go);
            }
            var scene = scenes[buildIndex];
            active = new Scene(buildIndex, scene.name);
            try
            {
                scene.build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
