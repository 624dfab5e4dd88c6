using UnityEngine;
using UnityEngine.EventSystems;


public class PiratesSysControlrt : MonoBehaviour
{
    public GameObject Flower;
    

	// Use this for initialization
	void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
      
    }

    public void Click()
    {
        // Flower must hold a ParticleSystem, or this click throws.
        Flower.GetComponent<ParticleSystem>().Play();
    }

    
}
