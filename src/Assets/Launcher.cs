/*
 * While enabled, repeatedly clones the Bullet object at this object's position, first after Delay
 * seconds and then every RepeatRate seconds; disabling cancels the repetition.
 */
using UnityEngine;

public class Launcher : MonoBehaviour //云朵(Shooter)发射子弹闪电
{
    public GameObject Bullet;
    public float Delay;
    public float RepeatRate;
    private void OnEnable()
    {
        InvokeRepeating("Shoot", Delay, RepeatRate);
    }
    private void OnDisable()
    {
        CancelInvoke("Shoot");
    }
    private void Shoot()
    {
        //专门生成Bullet闪电的生成器
        GameObject go = Instantiate(Bullet, transform.position, Quaternion.identity);
        // The clone is activated explicitly, so the Bullet template may be kept inactive.
        go.SetActive(true);
    }
}
