// A plain stand-in for the Unity engine: the scene, its frames, the mouse, prefabs, the camera and
// box raycasts. Engine, Input.SetMouse and Resources.Add let a host play the engine's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<GameObject> pending = new List<GameObject>();
        static readonly HashSet<Component> started = new HashSet<Component>();

        public static IEnumerable<GameObject> objects => roots.SelectMany(r => Tree(r.gameObject));
        static IEnumerable<GameObject> Tree(GameObject o) => o.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(o);

        // Empties the scene, as loading a new one does.
        public static void Clear()
        {
            roots.Clear();
            pending.Clear();
            started.Clear();
            Input.SetMouse(Vector3.zero, false);
            Input.EndFrame();
        }

        // One frame: Start for behaviours not yet started, then Update; objects made during the
        // frame begin on the next one. Destroyed objects leave at the end of the frame.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => started.Add(b))) Call(b, "Start");
            foreach (var b in behaviours.Where(b => b.gameObject.activeInHierarchy)) Call(b, "Update");
            Input.EndFrame();
            foreach (var o in pending.Where(o => !o.destroyed))
            {
                (o.transform.parent?.children ?? roots).Remove(o.transform);
                foreach (var gone in Tree(o)) gone.destroyed = true;
            }
            pending.Clear();
        }

        static void Call(MonoBehaviour behaviour, string method) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        static bool button, buttonLastFrame;
        public static Vector3 mousePosition { get; private set; }

        // The mouse for the next frame: where it is and whether button 0 is held.
        public static void SetMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            button = held;
        }

        internal static void EndFrame() => buttonLastFrame = button;
        public static bool GetMouseButton(int index) => index == 0 && button;
        public static bool GetMouseButtonDown(int index) => index == 0 && button && !buttonLastFrame;
        public static bool GetMouseButtonUp(int index) => index == 0 && !button && buttonLastFrame;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        // Registers a prefab; it leaves the scene and is only copied from.
        public static void Add(string path, GameObject prefab)
        {
            Engine.roots.Remove(prefab.transform);
            prefabs[path] = prefab;
        }

        public static Object Load(string path, Type systemTypeInstance) =>
            prefabs.TryGetValue(path, out var found) && systemTypeInstance.IsInstanceOfType(found) ? found : null;
    }

    // Orthographic, looking along +z: a screen point maps to the camera's position plus that point.
    public class Camera : Component
    {
        public static Camera main => Engine.objects.Where(o => o.CompareTag("MainCamera") && o.activeInHierarchy)
                                                   .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c is not null);

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + position;
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position + new Vector3(position.x, position.y, 0), Vector3.forward);
    }

    public static class Physics
    {
        // The nearest enabled collider, on an active object in the mask, that the ray enters; each
        // collider is an axis-aligned box at its transform's position, sized by its scale.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            foreach (var o in Engine.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0))
            {
                foreach (var collider in o.components.OfType<Collider>().Where(c => c.enabled))
                {
                    float? distance = Enter(ray, collider.transform.position, collider.transform.localScale);
                    if (distance <= nearest && (hitInfo.collider is null || distance < nearest))
                    {
                        nearest = distance.Value;
                        hitInfo = new RaycastHit { collider = collider, point = ray.origin + ray.direction * nearest };
                    }
                }
            }
            return hitInfo.collider is not null;
        }

        static float? Enter(Ray ray, Vector3 center, Vector3 size)
        {
            float near = 0, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis], direction = ray.direction[axis], half = Math.Abs(size[axis]) / 2;
                float low = center[axis] - half, high = center[axis] + half;
                if (direction == 0)
                {
                    if (origin < low || origin > high) return null;
                    continue;
                }
                float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
