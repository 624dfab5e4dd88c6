/*
 * Keeps a static key-to-sprite table, filled in Awake from two inspector arrays matched by index,
 * with static lookup and listing. Because the table is static, it outlives the component, and Init
 * only adds or overwrites entries.
 */
using System.Collections;
using UnityEngine;

public class SpriteManager : MonoBehaviour
{

    public static SpriteManager Instance;
    public const string FileName = "SpriteList";
    public const string Filter = "jpg|png";
    static Hashtable Sprites = new Hashtable();

    public Sprite[] sprites;
    public string[] keys;

    void Awake()
    {
        Instance = this;
        Init();
    }
    /// <summary>
    /// 初始化list
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            // keys needs at least as many entries as sprites. A repeated key keeps the later
            // sprite, and Load returns null for a key that is not present.
            Sprites[keys[i]] = sprites[i];
        }
    }
    public static Sprite[] GetAll()
    {
        Sprite[] res = new Sprite[Sprites.Count];
        int i = 0;
        foreach (Sprite sprite in Sprites.Values)
        {
            res[i++] = sprite;
        }
        return res;
    }

    /// <summary>
    /// 获取素材
    /// </summary>
    /// <param name="key">ID</param>
    public static Sprite Load(string key)
    {
        return (Sprite)Sprites[key];
    }
}
