/*
 * Keeps a static key-to-prefab table, filled in Awake from two inspector arrays matched by index,
 * and offers lookup, listing and instantiation through static methods. Because the table is
 * static, it outlives this component, and Init only adds or overwrites entries.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// Prefab类型静态资源管理器类
/// </summary>
public class PrefabManager : MonoBehaviour
{

    public static PrefabManager Instance;

    public const string FileName = "PrefabList";
    public const string Filter = "prefab";
    static Hashtable Prefabs = new Hashtable();

    public GameObject[] prefabs;
    public string[] keys;

    void Awake()
    {
        Instance = this;
        Init();
    }

    public void Init()
    {
        for (int i = 0; i < prefabs.Length; i++)
        {
            // keys must be at least as long as prefabs; a repeated key keeps the later prefab.
            Prefabs[keys[i]] = prefabs[i];
        }
    }

    /// <summary>
    /// 获取全部Prefab
    /// </summary>
    public static GameObject[] GetAll()
    {
        GameObject[] res = new GameObject[Prefabs.Count];
        int i = 0;
        // Order follows Hashtable enumeration, not the order of the inspector arrays.
        foreach (GameObject prefab in Prefabs.Values)
        {
            res[i++] = prefab;
        }

        return res;
    }

    /// <summary>
    /// 获取预制体
    /// </summary>
    /// <param name="key">ID</param>
    /// <returns>预制体</returns>
    public static GameObject Load(string key)
    {
        // A key that is not present gives null.
        return (GameObject)Prefabs[key];
    }

    /// <summary>
    /// 新建一个预制体副本
    /// </summary>
    /// <param name="key">ID</param>
    /// <returns>新的预制体副本</returns>
    public static GameObject New(string key)
    {
        // Appends .prefab to the key, so only entries whose stored key ends in .prefab are found
        // here.
        return Instantiate(Load(key + ".prefab"));
    }
}
