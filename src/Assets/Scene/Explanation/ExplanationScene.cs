/*
 * Closes the Explanation scene through the shared SceneManager when Close is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExplanationScene : SceneCtrl
{
    public void Close()
    {
        SceneManager.instance.CloseScene(SceneManager.SceneName.Explanation);
    }
}
