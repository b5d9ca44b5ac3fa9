// Stand-in for the Unity engine (which can't run here): objects, components and the scene's parts,
// only the members the game and its scenes use. Nothing is rendered; Host.Show prints the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Imitates Unity's objects, components, transforms, camera and sphere raycasts over Host's
    /// shared object list.
    /// </summary>
    public class Object {
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        /// <summary>False when null or destroyed.</summary>
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        /// <summary>A copy of a placeholder prefab: a new object "NAME(Clone)" at that place.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            // Unity copies the original's components and children, and for a component original
            // returns the copy's component of that type; here the clone is a new object with only
            // a transform, and a component original yields that transform.
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return original is Component ? clone.transform : clone;
        }

        public static void Destroy(Object obj) => Host.Destroy(obj);
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>Its own and those of every object below it.</summary>
        public T[] GetComponentsInChildren<T>() =>
            Host.objects.Where(o => o.transform.IsUnder(transform)).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        public void StartCoroutine(string methodName) {
            if (Host.Call(this, methodName) is IEnumerator routine)
                Host.RunCoroutine(this, methodName, routine);
        }

        public void StopCoroutine(string methodName) => Host.StopCoroutine(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool active = true;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public Transform transform { get; }

        /// <summary>Active itself and under active parents.</summary>
        internal bool live => active && !destroyed && (!transform.parent || transform.parent.gameObject.live);

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            Host.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// An undefined tag gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.objects.Where(o => o.tag == tag && o.live).ToArray();

        /// <summary>Calls the method of that name on each component, with the value where it takes one.</summary>
        public void SendMessage(string methodName, object value = null) {
            foreach (Component component in components.ToArray())
                Host.Call(component, methodName, value);
        }
    }

    public class Transform : Component {
        /// <summary>
        /// A plain field: assigning it keeps localPosition, so the world position jumps, while
        /// Unity's parent setter keeps the world position.
        /// </summary>
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position {
            get => parent ? parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = parent ? parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? parent.rotation.inverse * value : value;
        }

        public Vector3 eulerAngles { get => rotation.euler; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.euler; set => localRotation = Quaternion.Euler(value); }

        /// <summary>
        /// Only this transform's own scale is applied, where Unity applies the scale of every
        /// parent as well.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) =>
            position + rotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);

        internal Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 l = rotation.inverse * (p - position);
            return new Vector3(l.x / localScale.x, l.y / localScale.y, l.z / localScale.z);
        }

        internal bool IsUnder(Transform ancestor) {
            for (Transform t = this; t; t = t.parent) {
                if (t == ancestor)
                    return true;
            }
            return false;
        }
    }

    /// <summary>A perspective camera: 60 degrees of vertical view, the Screen's aspect.</summary>
    public class Camera : Behaviour {
        static readonly float TanHalf = MathF.Tan(MathF.PI / 6);
        static float Aspect => (float)Screen.width / Screen.height;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault();

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);

        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, transform.rotation * new Vector3(
            (p.x / Screen.width * 2 - 1) * TanHalf * Aspect, (p.y / Screen.height * 2 - 1) * TanHalf, 1));

        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 l = transform.rotation.inverse * (p - transform.position);
            return new Vector3((l.x / (l.z * TanHalf * Aspect) + 1) / 2 * Screen.width, (l.y / (l.z * TanHalf) + 1) / 2 * Screen.height, l.z);
        }
    }

    public class Collider : Component {
        public bool enabled = true;
    }

    public class SphereCollider : Collider {
        public float radius = 0.5f;
    }

    public class Material : Object {
        public Texture mainTexture;
        public Color color = new Color(1, 1, 1);
    }

    public class Renderer : Component {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class Texture : Object {
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
    }

    public class GUIText : Behaviour {
        public string text = "";
    }

    public static class Physics {
        /// <summary>The nearest enabled sphere collider of a live object on a layer of the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
            hit = default;
            float nearest = maxDistance;
            // Only sphere colliders are hit here; Unity's Raycast tests every collider shape.
            foreach (SphereCollider c in Host.objects.Where(o => o.live && (layerMask >> o.layer & 1) != 0)
                         .SelectMany(o => o.components.OfType<SphereCollider>()).Where(c => c.enabled)) {
                System.Numerics.Vector3 toCenter = (c.transform.position - ray.origin).V;
                float along = System.Numerics.Vector3.Dot(toCenter, ray.direction.V);
                float inside = c.radius * c.radius - (toCenter.LengthSquared() - along * along);
                float distance = along - MathF.Sqrt(inside);
                if (inside >= 0 && distance >= 0 && distance <= nearest) {
                    nearest = distance;
                    hit.transform = c.transform;
                }
            }
            return hit.transform;
        }
    }
}
