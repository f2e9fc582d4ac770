// A plain stand-in for the Unity engine, not the engine: objects, components and the one scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public enum FindObjectsInactive { Exclude, Include }

public class Object
{
    static int lastInstanceId;
    int instanceId = ++lastInstanceId;

    public int GetInstanceID() => instanceId;

    public static GameObject Instantiate(GameObject original, Transform parent, bool instantiateInWorldSpace)
    {
        var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
        (copy.transform.position, copy.transform.rotation, copy.transform.localScale) = (original.transform.position, original.transform.rotation, original.transform.localScale);
        copy.transform.parent = parent;
        foreach (Component component in original.components)
        {
            var clone = (Component)component.MemberwiseClone();
            ((Object)clone).instanceId = ++lastInstanceId;
            copy.add(clone);
        }
        original.transform.children.ToList().ForEach(child => Instantiate(child.gameObject, copy.transform, true));
        return copy;
    }

    /// <summary>
    /// Removes the object at once and sends no OnDisable or OnDestroy, unlike Unity, which destroys
    /// it after the current frame's update and calls those.
    /// </summary>
    public static void Destroy(GameObject gameObject)
    {
        GameObject.scene.Remove(gameObject);
        gameObject.transform.parent = null;
        gameObject.transform.children.ToList().ForEach(child => Destroy(child.gameObject));
    }

    internal static IEnumerable<T> all<T>(bool includeInactive) => GameObject.scene.Where(o => includeInactive || o.activeSelf).SelectMany(o => o.components.OfType<T>());
    public static T FindObjectOfType<T>() => all<T>(false).FirstOrDefault();
    public static T FindFirstObjectByType<T>(FindObjectsInactive inactive) => all<T>(inactive == FindObjectsInactive.Include).FirstOrDefault();
}

public class GameObject : Object
{
    // The stand-in's one scene: every GameObject not destroyed.
    public static readonly List<GameObject> scene = new();
    internal readonly List<Component> components = new();
    public string name;
    public bool activeSelf = true;
    public readonly Transform transform;

    public GameObject(string name = "GameObject")
    {
        this.name = name;
        // The Transform is not added to components, so GetComponent<Transform> gives null here,
        // unlike Unity.
        transform = new Transform { gameObject = this };
        scene.Add(this);
    }

    /// <summary>
    /// Only sets the flag, unlike Unity, which also calls OnEnable or OnDisable on the object's
    /// behaviours.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component, new() => (T)add(new T());
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public void SendMessage(string methodName) => components.ToList().ForEach(c => c.send(methodName));

    internal Component add(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        // Awake runs even on an inactive object here, unlike Unity, which waits until the object
        // is activated.
        component.send("Awake");
        if (component is Behaviour behaviour && behaviour.enabled)
        {
            component.send("OnEnable");
        }
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    // Calls the named method, private ones too, as Unity calls Awake, OnEnable and Update.
    internal void send(string methodName)
    {
        for (Type type = GetType(); type != null; type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            if (method != null)
            {
                method.Invoke(this, null);
                return;
            }
        }
    }
}

public class Behaviour : Component
{
    bool isEnabled = true;

    public bool enabled
    {
        get => isEnabled;
        set
        {
            if (isEnabled != value)
            {
                isEnabled = value;
                send(value ? "OnEnable" : "OnDisable");
            }
        }
    }
}

public class MonoBehaviour : Behaviour
{
}

public class Transform : Component
{
    Transform parentTransform;
    internal readonly List<Transform> children = new();
    public Vector3 position;
    public Quaternion rotation = Quaternion.Euler(Vector3.zero);
    public Vector3 localScale = new Vector3(1, 1, 1);

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 forward => rotation * new Vector3(0, 0, 1);
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position);
    public Vector3 TransformPoint(Vector3 p) => position + rotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);

    public Transform parent
    {
        get => parentTransform;
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }
}
