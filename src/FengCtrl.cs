/*
 * Wind fan: when a ZhuanKuai collider enters this trigger, its parent SpriteCtrl is asked for a
 * push along this fan's right axis, scaled by lidu.
 */
using UnityEngine;

public class FengCtrl : MonoBehaviour
{
    public float lidu = 10;

    void Start()
    {

    }
    

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "ZhuanKuai")
        {
          collision.GetComponentInParent<SpriteCtrl>().BeiChui(transform,lidu);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        
    }
}
