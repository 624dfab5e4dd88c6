/*
 * Stretches this object's local scale on one axis so a 720x1280 design fits the screen. A wider
 * screen scales x, otherwise y: 1080x1920 gives factor 1 on y, while 1440x1920 gives x times
 * 1280/1920*1440/720 = 1.333.
 */
using UnityEngine;

/// <summary>
/// 自适应屏幕
/// </summary>
public class FitScreen : MonoBehaviour
{
    //正常设计分辨率
    public static int Width = 720;
    public static int Height = 1280;

    void Start()
    {
        float _tempf = (float)Width / Height;

        Vector3 _tempScale = transform.localScale; 

        if (((float)Screen.width / Screen.height) > _tempf)
        {
            _tempScale.x *= Height / (float)Screen.height * Screen.width / Width; //nexus5分辨率是1080*1920是Height / this.Size.y * Screen.width / Width，某些手机分辨率不是1080*1920
        }
        else //==
        {
            _tempScale.y *= Width / (float)Screen.width * Screen.height / Height;
        }

        transform.localScale = _tempScale;
    }
}
