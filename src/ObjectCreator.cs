using UnityEngine;

/// <summary>
/// Creates a copy of a template under the given parent and returns the copy's component.
/// </summary>
public static class ObjectCreator<T> where T : Component
{
    public static T CreateObjectWithComponent(T prefab, Transform parent)
    {
        var instance = Object.Instantiate(prefab, parent);
        instance.gameObject.SetActive(true);
        return instance;
    }
}
