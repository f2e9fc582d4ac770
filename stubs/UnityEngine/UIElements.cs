// A plain stand-in for Unity's UI Toolkit, not the toolkit: elements in a tree, found by type and name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UIElements;

public class VisualElement
{
    public string name;
    readonly List<VisualElement> children = new();

    public void Add(VisualElement child) => children.Add(child);

    public T Q<T>(string name = null, string className = null) where T : VisualElement
        => this is T found && (name == null || this.name == name) ? found : children.Select(c => c.Q<T>(name, className)).FirstOrDefault(q => q != null);
}

public class UIDocument : MonoBehaviour
{
    public VisualElement rootVisualElement = new();
}
