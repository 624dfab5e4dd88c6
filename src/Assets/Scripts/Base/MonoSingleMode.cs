/*
 * Generic base that gives each component type T one instance, found lazily. The mInstance getter
 * first searches the loaded scene for a T; if there is none, it creates a GameObject named after
 * T, adds T to it and keeps that object across scene loads.
 */
using UnityEngine;

public class MonoSingleMode<T> : MonoBehaviour where T : Component
{
    //限定T必须继承于Component  
    private static T instance = null;
    
    //值改变类型 get属性可能返回值不同  
    //有可能有的类继承子类有的父类不继承单例类  
    public static T mInstance //挂载方的实例
    {
        get
        {
            // Each closed type T has its own static field. A destroyed cached object compares
            // equal to null in Unity, so the search runs again.
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null)
                {
                    //仅作类继承用
                    GameObject obj = new GameObject(typeof(T).Name);
                    instance = obj.AddComponent<T>();
                    DontDestroyOnLoad(obj);
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        
    }
    
    // Use this for initialization
    void Start ()
    {
        
    }
    
    // Update is called once per frame
    void Update ()
    {
        
    }
}
