using UnityEngine;

    /// <summary>
    /// 贪财挂到广告gameObject上
    /// </summary>
	public class WatachAdReward : MonoBehaviour {

		// Use this for initialization
		void Start () {

		}
    
    	// Update is called once per frame
    	void Update ()
    	{

    	}
    }
