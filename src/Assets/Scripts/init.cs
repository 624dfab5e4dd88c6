/*
 * Logs TJDK.GO at startup, then runs TJSDKBase setup.
 */
using UnityEngine;
using TJ.DevKit;

public class init : MonoBehaviour {

    void Start () {
        Debug.Log(TJDK.GO);
        
        TJSDKBase.Instance.Setup();
    }

    void Update () {
		
	}
}
