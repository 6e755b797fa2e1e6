/*
 * Punch trap: the first block collision fires the quan animation trigger and stretches the y scale
 * to 5 over 0.3 seconds. isChuQuan blocks further punches until ShouHui clears it.
 */
using UnityEngine;
using DG.Tweening;

public class QuanCtrl : MonoBehaviour
{
    public Animator quan_Animator;
    private bool isChuQuan;

    void Start()
    {
        quan_Animator.ResetTrigger("quan");
        isChuQuan = false;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "ZhuanKuai" && !isChuQuan)
        {
            isChuQuan = true;
            // Resetting first drops any stale trigger, so the punch plays once.
            quan_Animator.ResetTrigger("quan");
            quan_Animator.SetTrigger("quan");
            transform.DOScaleY(5, 0.3f);
        }
    }
    

   private void ShouHui()
    {
        isChuQuan = false;
    }

    private void OnDestroy()
    {
        CancelInvoke();
    }
}
