using UnityEngine;
using UnityEngine.UI;
using TJSDK;
using Assets.Script;

public class ExplanationScene : SceneCtrl
{
    public void Close()
    {
        SceneManager.instance.CloseScene(SceneManager.SceneName.Explanation);
    }
}
