/*
 * Shows a frame-rate counter. Each frame records its unscaled time in a queue and drops entries
 * older than one second. SetAsLastSibling keeps the object last among its siblings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class FPS : MonoBehaviour {

    private GUIText fpsShow;
    private Queue<float> updatePoints=new Queue<float>();

    void Awake(){
        fpsShow = GetComponent<GUIText>();
    }

	void Update () {
        transform.SetAsLastSibling();
        while (updatePoints.Count>0)
        {
            if (Time.unscaledTime-updatePoints.Peek()>1.0f)
            {
                updatePoints.Dequeue();
            }
            else
            {
                break;
            }
        }
        updatePoints.Enqueue(Time.unscaledTime);
        // Minus one leaves out the frame just added; for example, 61 stamps in the window reads 60
        // fps.
        fpsShow.text = (updatePoints.Count - 1) + " fps";
	}
}
