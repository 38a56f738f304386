// Stand-in for the Unity engine: a plain replacement, written from the scripts' calls, that lets
// them run outside Unity. One scene list, no renderer, no physics, no real audio, no asset loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public string name;
        internal bool kept;

        //Copie un GameObject (ou le GameObject d'un composant) avec toute sa hiérarchie
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original as GameObject ?? ((Component)(Object)original).gameObject, map);
            foreach (var component in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                //Les références vers l'original pointent vers la copie, comme dans Unity
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(Members | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out Object mapped)) field.SetValue(component, mapped);
                    }
                }
            }
            copy.transform.SetParent(parent);
            return (T)map[original];
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.position = original.transform.position;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)component.MemberwiseClone();
                if (clone is Animator animator) animator.bools = new Dictionary<string, bool>(animator.bools); //Chaque copie a ses propres bools
                map[component] = clone;
                copy.components.Add(clone);
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                Copy(original.transform.GetChild(i).gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Removes the object and its children at once; Unity defers destruction to the end of the
        /// frame and also accepts a component, which this cast rejects.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var gameObject = (GameObject)obj;
            GameObject.Scene.Remove(gameObject);
            for (int i = 0; i < gameObject.transform.childCount; i++) Destroy(gameObject.transform.GetChild(i).gameObject);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            target.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Scene.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++) found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            return found;
        }

        //Appelle la méthode sur chaque composant, publique ou non
        public void SendMessage(string methodName)
        {
            foreach (var component in components.ToArray())
            {
                component.GetType().GetMethod(methodName, Members, Type.EmptyTypes)
                    ?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        public static GameObject Find(string name) => Scene.FirstOrDefault(g => g.activeSelf && g.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        //Déroule la coroutine jusqu'au bout, en attendant chaque WaitForSeconds
        public void StartCoroutine(IEnumerator routine)
        {
            // Runs the whole coroutine synchronously, blocking the thread for each WaitForSeconds;
            // Unity returns at the first yield and resumes it over later frames.
            while (routine.MoveNext())
            {
                if (routine.Current is WaitForSeconds wait) Thread.Sleep(TimeSpan.FromSeconds(wait.seconds));
            }
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localScale = new Vector3(1, 1, 1);
        /// <summary>
        /// A world position with no link to the parent: moving a parent leaves its children's
        /// position unchanged, unlike Unity.
        /// </summary>
        public Vector3 position;
        public int childCount => children.Count;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        public int GetSiblingIndex() => parent == null ? 0 : parent.children.IndexOf(this);

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/')) found = found?.children.Find(c => c.gameObject.name == part);
            return found;
        }

        public void Translate(Vector3 translation) => position += translation;
    }

    public class Animator : Behaviour
    {
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string state { get; private set; }

        public void Play(string stateName) => state = stateName;

        public void SetBool(string name, bool value)
        {
            if (name != null) bools[name] = value;
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets a flag that nothing clears, so isPlaying stays true, while Unity clears it
        /// when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static class Input
    {
        //Valeur de chaque axe, donnée par le programme qui joue le rôle du moteur
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>
        /// An axis never set reads 0 here; Unity throws ArgumentException for an axis missing from
        /// the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second; Unity measures each frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class SerializeField : Attribute { }

    public class Header : Attribute
    {
        public Header(string header) { }
    }

    public class TextArea : Attribute
    {
        public TextArea(int minLines, int maxLines) { }
    }

    public class CreateAssetMenu : Attribute
    {
        public string fileName, menuName;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        //Détruit tout sauf ce qui est passé à DontDestroyOnLoad
        public static void LoadScene(string sceneName) => GameObject.Scene.RemoveAll(g => !g.kept);
    }
}

namespace UnityEngine.Experimental.U2D.Animation
{
    public class SpriteResolver : Behaviour
    {
        string category, label;
        public string GetCategory() => category;
        public string GetLabel() => label;

        public void SetCategoryAndLabel(string category, string label)
        {
            this.category = category;
            this.label = label;
        }
    }
}
