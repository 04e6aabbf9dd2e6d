using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses copies of the prefabs by name: Spawn takes an inactive copy from the pool (else makes a
/// new one), places it and activates it; Despawn deactivates it and returns it to the pool.
/// </summary>
public static class SimplePool
{
    private static Dictionary<string, Stack<GameObject>> pools = new Dictionary<string, Stack<GameObject>>();

    public static GameObject Spawn(string name, Vector3 position, Quaternion rotation)
    {
        if (pools.TryGetValue(name, out Stack<GameObject> pool))
        {
            while (pool.Count > 0)
            {
                GameObject go = pool.Pop();
                // Copies from an earlier scene are gone.
                if (go)
                {
                    go.transform.position = position;
                    go.transform.localRotation = rotation;
                    go.SetActive(true);
                    return go;
                }
            }
        }
        return Object.Instantiate(Resources.Load<GameObject>(name), position, rotation);
    }

    public static void Despawn(GameObject go)
    {
        go.SetActive(false);
        if (!pools.ContainsKey(go.name))
        {
            pools[go.name] = new Stack<GameObject>();
        }
        pools[go.name].Push(go);
    }
}
