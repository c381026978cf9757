using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of PooledObject for reuse. GetPooledObject hands back an inactive copy,
/// which the caller places and activates; deactivating it returns it to the pool. When every copy
/// is in use, a new one is made if WillGrow is set, otherwise null is returned.
/// </summary>
public class GameObjectPooler : MonoBehaviour
{
    public GameObject PooledObject;

    public int PooledAmount = 10;

    public bool WillGrow = true;

    private readonly List<GameObject> _pool = new List<GameObject>();

    private bool _filled;

    public GameObject GetPooledObject()
    {
        // The first PooledAmount copies are made on first use.
        if (!_filled)
        {
            _filled = true;
            for (int i = 0; i < PooledAmount; i++)
            {
                CreateObject();
            }
        }

        // Copies destroyed with their scene or by a caller are dropped from the pool.
        _pool.RemoveAll(o => o == null);

        foreach (GameObject pooled in _pool)
        {
            if (!pooled.activeSelf)
            {
                return pooled;
            }
        }

        return WillGrow ? CreateObject() : null;
    }

    private GameObject CreateObject()
    {
        GameObject pooled = Instantiate(PooledObject);
        pooled.SetActive(false);
        _pool.Add(pooled);
        return pooled;
    }
}
