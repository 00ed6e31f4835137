// A stand-in for the Unity engine, which can't be had here: it holds only the members that the
// game's scripts call, each doing its plain work, plus the few setters that let a host program
// play the engine's part (input, the data folder, seeing Quit). No rendering, physics or scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies keep the original's name in this stub, unlike Unity, which appends "(Clone)" to
        /// it.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)original.Clone();
        }

        /// <summary>
        /// Destroy only clears the parent of a GameObject in this stub, so the object and its
        /// components stay usable, unlike Unity, which removes them.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null);
            }
        }

        internal virtual Object Clone()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class Component : Object
    {
        public Transform transform { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        readonly Component[] components;

        public Transform transform { get; } = new Transform();

        public GameObject(string name, params Component[] components)
        {
            this.name = name;
            this.components = components;
            foreach (Component component in components)
            {
                component.transform = transform;
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Each copy gets components of its own, as a prefab's instances do.
        internal override Object Clone()
        {
            GameObject copy = new GameObject(name, components.Select(c => (Component)c.Clone()).ToArray());
            copy.transform.position = transform.position;
            return copy;
        }
    }

    public class Transform : Object
    {
        Transform parent;

        public Vector3 position;

        public void SetParent(Transform parent)
        {
            this.parent = parent;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Camera : Component
    {
        public float orthographicSize;
    }

    public static class Application
    {
        public static string persistentDataPath = Environment.CurrentDirectory;
        public static bool QuitCalled;

        /// <summary>
        /// Quit only records the call in QuitCalled in this stub, unlike a Unity player, which
        /// shuts down.
        /// </summary>
        public static void Quit()
        {
            QuitCalled = true;
        }
    }

    public enum FullScreenMode
    {
        Windowed
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        public static void SetResolution(int width, int height, FullScreenMode mode)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum KeyCode
    {
        R
    }

    public static class Input
    {
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        public static readonly HashSet<int> HeldButtons = new HashSet<int>();
        public static readonly HashSet<int> ButtonsDown = new HashSet<int>();

        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key)
        {
            return HeldKeys.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return HeldButtons.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return ButtonsDown.Contains(button);
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // The upper bound is excluded.
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 one => new Vector2(1, 1);

        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public static Vector2 operator /(Vector2 v, float d) => new Vector2(v.x / d, v.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}

// The scripts import this namespace and use nothing in it; a namespace exists for another
// assembly only through a type in it.
namespace UnityEngine.SceneManagement
{
    static class SceneManager
    {
    }
}
