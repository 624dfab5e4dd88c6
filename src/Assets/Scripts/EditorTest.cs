/*
 * Holds sample serialized fields for inspector experiments. It pairs a PropertyAttribute carrying
 * a min and max for a custom drawer with hidden serialized fields that plain get/set properties
 * expose.
 */
using UnityEngine;

public class MyTestAttribute : PropertyAttribute
{
    public int min, max;
    public MyTestAttribute(int min, int max)
    {
        this.min = min;
        this.max = max;
    }
}

public class EditorTest : MonoBehaviour {
    [SerializeField]
    private Rect mRect;

    /// <summary>
    /// Serialized but hidden from the default inspector, so the value is saved while only code or a
    /// custom editor shows it.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private Texture texture;
    public Rect myRect
    {
        get
        {
            return this.mRect;
        }


        set
        {
            this.mRect = value;
        }
    }
    public Texture myTexture
    {
        get
        {
            return this.texture;
        }
        set
        {
            this.texture = value;
        }
    }

    [MyTest(0,100)]
    public int AttributeDrawerValue;

    [SerializeField]
    [HideInInspector]
    private int _width;
    public int Width
    {
        get { return _width; }
        set { _width = value; }
    }
}
