// Stand-in for the Unity engine (UnityEngine), which is not rebuilt here: only the members that the
// emote wheel calls, plus what the host's side needs to drive them, as plain in-memory objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Returns a plain copy of the object, so runtime state on the copy is not written into the original.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Unity's Instantiate copies a GameObject with its components and children and adds
            // "(Clone)" to the name; this shallow copy keeps the name and shares every referenced
            // object, such as a GameObject's component list.
            return (T)original.MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Unlike Unity, this calls no OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// Unity calls Awake on a newly added MonoBehaviour; this stub only creates the component
        /// and appends it.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var component in components)
            {
                if (component is T found)
                    return found;
            }

            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        /// <summary>
        /// Calls the method of that name on each MonoBehaviour of the object, as the engine calls Start,
        /// Update and OnDestroy.
        /// </summary>
        public void SendMessage(string methodName)
        {
            // With no receiver, Unity logs an error by default; here nothing happens.
            foreach (var component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour)
                    component.GetType()
                        .GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        ?.Invoke(component, null);
            }
        }
    }

    public class MonoBehaviour : Component
    { }

    public class Transform : Component
    {
        public Transform parent { get; private set; }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// Keeps the world pose, as the engine does by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            parent = newParent;
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 position
        {
            // This stub has no scale, so a parent's scale never enters the world position as it
            // does in Unity.
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0, 0, 1); }
        }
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

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public Vector3 normalized
        {
            get
            {
                var copy = this;
                copy.Normalize();
                return copy;
            }
        }

        /// <summary>
        /// A vector too small to normalize becomes zero.
        /// </summary>
        public void Normalize()
        {
            var magnitude = (float)Math.Sqrt(sqrMagnitude);
            this = magnitude > 1e-5f ? this * (1 / magnitude) : zero;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public override string ToString()
        {
            return $"({x:F2}, {y:F2}, {z:F2})";
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        /// <summary>
        /// Yaw about world up, then pitch, so forward becomes the direction and up stays toward world up.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            var direction = forward.normalized;
            var halfYaw = Math.Atan2(direction.x, direction.z) / 2;
            var halfPitch = -Math.Asin(direction.y) / 2;
            var cy = (float)Math.Cos(halfYaw);
            var sy = (float)Math.Sin(halfYaw);
            var cp = (float)Math.Cos(halfPitch);
            var sp = (float)Math.Sin(halfPitch);
            return new Quaternion(cy * sp, sy * cp, -sy * sp, cy * cp);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var axis = new Vector3(q.x, q.y, q.z);
            var t = Cross(axis, v) * 2;
            return v + t * q.w + Cross(axis, t);
        }

        static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public override string ToString()
        {
            return $"({x:F2}, {y:F2}, {z:F2}, {w:F2})";
        }
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public void SetFloat(int nameID, float value)
        {
            floats[nameID] = value;
        }

        public float GetFloat(int nameID)
        {
            floats.TryGetValue(nameID, out var value);
            return value;
        }
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id))
                ids[name] = id = ids.Count;
            return id;
        }
    }

    public class SpriteRenderer : Component
    {
        readonly MaterialPropertyBlock properties = new MaterialPropertyBlock();

        public void GetPropertyBlock(MaterialPropertyBlock block)
        {
            Copy(properties, block);
        }

        public void SetPropertyBlock(MaterialPropertyBlock block)
        {
            Copy(block, properties);
        }

        static void Copy(MaterialPropertyBlock from, MaterialPropertyBlock to)
        {
            to.floats.Clear();
            foreach (var pair in from.floats)
                to.floats[pair.Key] = pair.Value;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Unity's isPlaying turns false by itself once a non-looping effect has finished; here
            // it stays true until Stop.
            isPlaying = true;
        }

        /// <summary>
        /// Called by the host's side when the effect has run its course.
        /// </summary>
        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// Unity's Time.deltaTime is read-only and measured each frame; here it keeps whatever value
    /// was last set.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// Set by the host's side before each frame.
        /// </summary>
        public static float deltaTime { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        { }
    }
}
