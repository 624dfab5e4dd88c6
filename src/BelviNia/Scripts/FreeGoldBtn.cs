/*
 * On enable, returns early when TJCfg.adOpen is set; no other work is done either way.
 */
using DG.Tweening;
using UnityEngine;
public class FreeGoldBtn : MonoBehaviour {

    private void OnEnable()
    {
        if (TJCfg.adOpen)
        {
            return;
        }
            
    }
}
