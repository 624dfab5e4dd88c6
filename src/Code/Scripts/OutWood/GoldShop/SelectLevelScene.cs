/*
 * Level-select panel for normal levels. Awake publishes the static Instance, and Start numbers
 * each child in sibling order. OnEnable hides the push icon and the WX icon.
 */
using UnityEngine;

public class SelectLevelScene : SceneCtrl
{
    public Transform LevelItemFatherGameObject;
    public static SelectLevelScene Instance;
    public Sprite LockImage;
    public Sprite UnLockImage;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        for (int i = 0; i < this.LevelItemFatherGameObject.childCount; ++i)
        {
            // Each child needs a LevelItemClick. Child 0 gets the name 1 and the index 0.
            this.LevelItemFatherGameObject.GetChild(i).GetComponent<LevelItemClick>().SetLevelItemName(i + 1);
            this.LevelItemFatherGameObject.GetChild(i).GetComponent<LevelItemClick>().LevelItemIndex = i;
        }
    }

    private void Update()
    {
    }

    private void OnEnable()
    {
        PushIconPanel.Instance.PushIconClose();
        WXMiniDemo.Instance.HideIcon();
    }

    private void OnDisable()
    {
    }

    public void BackBtnClick()
    {
        SceneManager.instance.CloseScene(SceneManager.SceneName.SelectLevelPanel);
    }
}
