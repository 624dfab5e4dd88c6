using UnityEngine;
using VELMENEX.DevKit;

public class init : MonoBehaviour {

    void Start () {
        Debug.Log(TJDK.GO);
        
        TJSDKBase.Instance.Setup();
    }

    void Update () {
		
	}
}
