using UnityEngine;

/// <summary>
/// 粒子特效总控制器
/// </summary>
public class ParticleSystemControler : MonoSingleMode<ParticleSystemControler>
{
    public GameObject Flower;
    public GameObject Flower2;
    public GameObject Flower3;
    public GameObject Flower4;

    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        
	}
    
    public void Play()
    {
        // All four fields need a ParticleSystem component. A missing one throws here, and the
        // effects after it do not play.
        Flower.GetComponent<ParticleSystem>().Play();
        Flower2.GetComponent<ParticleSystem>().Play();
        Flower3.GetComponent<ParticleSystem>().Play();
        Flower4.GetComponent<ParticleSystem>().Play();

    }

   
    
}
