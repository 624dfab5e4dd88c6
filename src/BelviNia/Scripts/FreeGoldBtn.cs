using DG.Tweening;
using UnityEngine;
using TJ.Ads;
public class FreeGoldBtn : MonoBehaviour {

    private void OnEnable()
    {
        if (TJCfg.adOpen)
        {
            return;
        }
            
    }
}
