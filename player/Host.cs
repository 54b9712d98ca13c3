using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ObdaVel.Login;
using ObdaVel.Main;
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityHost
{
    /// <summary>
    /// The scenes as the Unity editor would have saved them: each root object with the components the code expects
    /// there and nothing else. Built inactive and switched on at the end, as a loaded scene wakes up.
    /// </summary>
    public static class Host
    {
        /// <summary>Points the engine stand-in at the game's data: the folder holding StreamingAssets and Resources.</summary>
        public static void Setup(string assetsDir)
        {
            string assets = assetsDir ?? Environment.GetEnvironmentVariable("OBDAVEL_ASSETS") ?? _findAssets();
            // The data folder (StreamingAssets, persistent data) is the Assets folder unless OBDAVEL_DATA_DIR names another.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("OBDAVEL_DATA_DIR")))
            {
                Application.DataDir = assets;
            }
            Resources.Root = Path.Combine(assets, "Resources");
            SceneManager.RegisterSceneBuilder("Main", _buildMain);
            SceneManager.RegisterSceneBuilder("Login", _buildLogin);
            SceneManager.RegisterSceneBuilder("Lobby", () => _buildTableLike<LobbyRoot>("Lobby_Layer_Root"));
            SceneManager.RegisterSceneBuilder("Rummy", () => _buildTableLike<Gaple.Table.TableRoot>("Rummy_Layer_Root"));
            SceneManager.RegisterSceneBuilder("RummyGuidance", () => _buildTableLike<ObdaVel.RummyGuidance.RummyGuidanceRoot>("Rummy_Layer_Root"));
        }

        /// <summary>Loads scene 0, as the player does at launch.</summary>
        public static void Start()
        {
            SceneManager.LoadScene("Main");
        }

        private static string _findAssets()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string assets = Path.Combine(dir.FullName, "Assets");
                if (Directory.Exists(Path.Combine(assets, "StreamingAssets")))
                {
                    return assets;
                }
            }
            throw new DirectoryNotFoundException("no Assets/StreamingAssets above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        private static GameObject _object(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent);
            }
            return go;
        }

        /// <summary>A scene's root, inactive until the scene is built, with Layer_Root/Layer_Dynamic under it.</summary>
        private static GameObject _root(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            _object("Layer_Dynamic", _object("Layer_Root", go.transform).transform);
            return go;
        }

        private static void _buildMain()
        {
            GameObject root = _root("MainRoot");
            root.AddComponent<PropertyInfoHttpService>();
            root.AddComponent<TimerManager>();
            root.AddComponent<PrefabWithBlackMaskDictionnary>();
            root.AddComponent<AssetsLodHelper>();
            root.AddComponent<LoadResourcePrefabHelper>();
            root.AddComponent<MainRoot>();
            root.AddComponent<BundlesLoadConfigView>().SceneName = "Main";
            _object("EventSystem", null).AddComponent<EventSystem>();
            // The common tips' pool, used from every scene after Login.
            _object("NonePanelCommonRes", root.transform).AddComponent<SpawnPool>();
            root.SetActive(true);
        }

        private static void _buildLogin()
        {
            GameObject root = _root("LoginRoot");
            root.AddComponent<LoginRoot>();
            root.AddComponent<BundlesLoadConfigView>().SceneName = "Login";
            LoginPanelView panel = _object("LoginPanel", root.transform.Find("Layer_Root")).AddComponent<LoginPanelView>();
            panel.Login_Btn = _object("Login_Btn", panel.transform);
            _object("Guest", panel.Login_Btn.transform).AddComponent<Button>().onClick.AddListener(panel.OnClickGuest);
            _object("Facebook", panel.Login_Btn.transform).AddComponent<Button>().onClick.AddListener(panel.OnClickFaceBook);
            root.SetActive(true);
        }

        private static void _buildTableLike<T>(string layer) where T : Component
        {
            GameObject root = _root(typeof(T).Name);
            root.AddComponent<T>();
            _object(layer, root.transform.Find("Layer_Root"));
            root.SetActive(true);
        }

        /// <summary>One typed line; false to quit.</summary>
        public static bool Command(string line, TextWriter output)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            GameObject target;
            switch (words[0])
            {
                case "quit":
                    return false;
                case "tree":
                    foreach (GameObject root in EngineLoop.RootObjects.Where(g => g.activeSelf && (g.hideFlags & HideFlags.HideInHierarchy) == 0))
                    {
                        _tree(root.transform, "", output);
                    }
                    break;
                case "frames":
                    EngineLoop.RunFrames(words.Length > 1 ? int.Parse(words[1]) : 1);
                    break;
                case "click":
                    target = words.Length > 1 ? Find(line.Trim().Substring(6).Trim()) : null;
                    output.WriteLine(target == null ? "no such object" : PointerInput.Click(target) ? "clicked " + _path(target.transform) : "nothing took the click");
                    break;
                case "type":
                    // No text clears the field; on a Slider the text is the value a finger drags it to.
                    target = words.Length > 1 ? Find(words[1]) : null;
                    string typed = words.Length > 2 ? words[2] : string.Empty;
                    InputField input = target == null ? null : target.GetComponents<InputField>().FirstOrDefault();
                    Slider slider = target == null ? null : target.GetComponents<Slider>().FirstOrDefault();
                    float value;
                    if (input != null)
                    {
                        input.text = typed;
                    }
                    else if (slider != null && float.TryParse(typed, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    {
                        slider.value = value;
                    }
                    else
                    {
                        output.WriteLine("no input field or slider there");
                    }
                    break;
                default:
                    output.WriteLine("commands: tree | click <path> | type <path> <text> | frames <n> | quit");
                    break;
            }
            return true;
        }

        /// <summary>
        /// The active object at that path ("Root/child/child"), as it stands: nothing is made on the way. A step "name#n"
        /// is the n-th (from 0) of the active siblings of that name, as `tree` shows it.
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            Transform current = EngineLoop.RootObjects.Where(g => g.activeSelf && g.name == parts[0]).Select(g => g.transform).FirstOrDefault();
            for (int i = 1; i < parts.Length && current != null; i++)
            {
                string name = parts[i];
                int index = 0, hash = name.LastIndexOf('#');
                if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index))
                {
                    name = name.Substring(0, hash);
                }
                current = _activeChildren(current).Where(c => c.name == name).Skip(index).FirstOrDefault();
            }
            return current == null ? null : current.gameObject;
        }

        private static System.Collections.Generic.IEnumerable<Transform> _activeChildren(Transform t)
        {
            for (int c = 0; c < t.childCount; c++)
            {
                if (t.GetChild(c).gameObject.activeSelf)
                {
                    yield return t.GetChild(c);
                }
            }
        }

        private static string _path(Transform t)
        {
            return t.parent == null ? t.name : _path(t.parent) + "/" + t.name;
        }

        private static void _tree(Transform t, string indent, TextWriter output, int index = 0)
        {
            // The second and later of same-named siblings carry their index, as a path step names them.
            StringBuilder line = new StringBuilder(indent).Append(t.name).Append(index > 0 ? "#" + index : "");
            // GetComponents, not GetComponent: on a blank placeholder GetComponent<T> would add a T.
            foreach (Text text in t.GetComponents<Text>().Where(x => !string.IsNullOrEmpty(x.text)))
            {
                line.Append("  \"").Append(text.text).Append('"');
            }
            if (t.GetComponents<Button>().Length > 0)
            {
                line.Append("  [button]");
            }
            if (t.GetComponents<InputField>().Length > 0)
            {
                line.Append("  [input]");
            }
            output.WriteLine(line);
            Transform[] children = _activeChildren(t).ToArray();
            for (int i = 0; i < children.Length; i++)
            {
                _tree(children[i], indent + "  ", output, children.Take(i).Count(c => c.name == children[i].name));
            }
        }
    }
}
