// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, Unity.VisualScripting), which can't run here:
// only the members that the scripts, the example and the tests call, each doing the plain real thing.
// The scene is a flat list of GameObjects; there is no renderer, no physics and no sound device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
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

        public static Vector3 up
        {
            get { return new Vector3(0.0f, 1.0f, 0.0f); }
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            float dz = a.z - b.z;
            return Mathf.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Rad2Deg = 180.0f / PI;

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Exp(float power) { return (float)Math.Exp(power); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    public static class Input
    {
        // pas de manette ici
        public static string[] GetJoystickNames()
        {
            return new string[0];
        }
    }

    public enum Space { Self }

    public class Object
    {
        public string name;

        // a copy of a GameObject with copies of its components, put in the scene
        public static Object Instantiate(Object original)
        {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.tag = source.tag;
            copy.components.Clear();
            foreach (Component component in source.components)
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                if (clone is Transform)
                {
                    copy.transform = (Transform)clone;
                }
            }
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject o in GameObject.scene)
            {
                T found = o.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static T FindAnyObjectByType<T>() where T : Object
        {
            return FindObjectOfType<T>();
        }
    }

    public class GameObject : Object
    {
        // les objets de la scene ; un asset (Resources) n'y est pas
        public static readonly List<GameObject> scene = new List<GameObject>();

        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T)
                {
                    found.Add((T)(object)component);
                }
            }
            return found.ToArray();
        }

        public T GetComponent<T>()
        {
            T[] found = GetComponents<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        // the object itself first; a flat scene needs no more
        public T GetComponentInChildren<T>()
        {
            return GetComponent<T>();
        }

        /// <summary>
        /// A tag that no object has gives null here, and so does a tag that is not defined, unlike
        /// Unity, which throws for that.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return scene.Find(o => o.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    // only turns about y (up) are kept: at yaw t the object's x axis points at (cos t, 0, -sin t)
    public class Transform : Component
    {
        public Vector3 position;
        Vector3 angles;

        public Vector3 eulerAngles
        {
            get { return new Vector3(Repeat(angles.x), Repeat(angles.y), Repeat(angles.z)); }
            set { angles = value; }
        }

        static float Repeat(float degrees)
        {
            degrees = degrees % 360.0f;
            return degrees < 0.0f ? degrees + 360.0f : degrees;
        }

        /// <summary>
        /// Unity rotates about the axis in the object's own frame; this stub adds axis times
        /// degrees to each Euler angle, which agrees only for turns about up.
        /// </summary>
        public void Rotate(Vector3 axis, float degrees)
        {
            angles.x += axis.x * degrees;
            angles.y += axis.y * degrees;
            angles.z += axis.z * degrees;
        }

        /// <summary>
        /// relativeTo is ignored and only the yaw turns the step, while Unity applies the object's
        /// full rotation.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo)
        {
            double yaw = angles.y * Math.PI / 180.0;
            position.x += (float)(translation.x * Math.Cos(yaw) + translation.z * Math.Sin(yaw));
            position.y += translation.y;
            position.z += (float)(translation.z * Math.Cos(yaw) - translation.x * Math.Sin(yaw));
        }
    }

    public class Collider : Component
    {
    }

    // blank placeholder: there is no art here
    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    // no sound device here: writes a line and keeps that it played
    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            Debug.Log("AudioSource " + gameObject.name + " : Play");
            isPlaying = true;
        }
    }

    // the assets that Unity reads from the Resources folders; the example stores them with Add
    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            assets.TryGetValue(path, out asset);
            return asset;
        }

        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
            GameObject.scene.Remove(asset as GameObject);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace Unity.VisualScripting
{
    using UnityEngine;

    public static class ConversionUtility
    {
        // un GameObject se convertit en son composant T
        public static T ConvertTo<T>(object value)
        {
            GameObject o = value as GameObject;
            return o != null ? o.GetComponent<T>() : default(T);
        }
    }
}
