/*
 * Runs the player's character. Each time it is enabled it resets to a fixed, live state and adds
 * itself to GameCtrl's playerList. There are three ways to die: PlayerDie for crushing blocks and
 * spikes, BoomDie for barrel blasts and QuanDie for punch traps. Each one removes the character
 * from playerList, turns off its collider and schedules PanDuan 1.8 seconds later to fail the
 * level. The blast and punch deaths also push the body and set isZhuan, which makes Update spin
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using proCarMaker;
using DG.Tweening;

public class PlayerCtrl : MonoBehaviour
{
    private Animator animator;
    private Rigidbody2D rigid2D;
    private Collider2D collider2D;
    private GameObject blood;
    private Transform imgHelp;
    private Transform zhongXin;
    /// <summary>
    /// BoomDie and QuanDie set this, and Update then keeps turning the body around zhongXin at 360
    /// degrees per second.
    /// </summary>
    private bool isZhuan = false;

    void OnEnable()
    {
        // Clears any pending PanDuan call, so it cannot end the level after the character is
        // enabled again.
        CancelInvoke();
        blood = transform.Find("blood").gameObject;
        blood.SetActive(false);
        imgHelp = transform.Find("imgHelp");

        rigid2D = GetComponent<Rigidbody2D>();
        rigid2D.velocity = Vector3.zero;
        animator = GetComponent<Animator>();
        collider2D = GetComponent<Collider2D>();

        animator.Update(0);
        // Static keeps the character fixed in place until PlayerDie switches it to Dynamic.
        rigid2D.bodyType = RigidbodyType2D.Static;
        transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
       
        collider2D.enabled = true;
        MonoSingleton<GameCtrl>.Instance.playerList.Add(this);
        imgHelp.localScale = Vector3.one;
        zhongXin = transform.Find("zongkong").GetChild(0);

        isZhuan = false;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "ZhuanKuai")
        {
            // A moving block kills only when it is faster than 5 units per second and centred more
            // than 0.3 above the character. With the character at y 2.0, a block at y 2.5 kills
            // (2.2 > 2.0), but a block at y 2.2 does not (1.9).
            if (collision.rigidbody.velocity.magnitude > 5 &&
                collision.transform.position.y - 0.3f > transform.position.y)
            {
                PlayerDie();
            }
        }
        if (collision.transform.tag == "DiCi")
        {
            PlayerDie();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.tag == "QuanTao")
        {
            QuanDie(collision.transform.position);
        }
    }

    public void PlayerDie()
    {
        ToolsManager.Instance.PlayAudio(1);
        blood.SetActive(true);
        imgHelp.localScale = Vector3.zero;
        animator.SetTrigger("die");

        rigid2D.bodyType = RigidbodyType2D.Dynamic;
        MonoSingleton<GameCtrl>.Instance.playerList.Remove(this);
        collider2D.enabled = false;
        Invoke("PanDuan", 1.8f);
    }

    public void BoomDie(Vector3 zhaPos)
    {
        ToolsManager.Instance.PlayAudio(1);
        imgHelp.localScale = Vector3.zero;
        animator.SetTrigger("die");

        MonoSingleton<GameCtrl>.Instance.playerList.Remove(this);
        collider2D.enabled = false;
        rigid2D.bodyType = RigidbodyType2D.Dynamic;
        rigid2D.AddForce((transform.position - zhaPos).normalized * 1000);
        isZhuan = true;
        Invoke("PanDuan", 1.8f);
    }

    public void QuanDie(Vector3 quanPos)
    {
        ToolsManager.Instance.PlayAudio(1);
        animator.SetTrigger("die");

        MonoSingleton<GameCtrl>.Instance.playerList.Remove(this);
        collider2D.enabled = false;
        rigid2D.bodyType = RigidbodyType2D.Dynamic;
        // The push goes sideways away from the punch, plus a larger upward part. A punch at x 3
        // with the character at x 4 pushes right by 1000 and up by 1200.
        if (quanPos.x < transform.position.x)
        {
            rigid2D.AddForce(Vector3.right * 1000);
        }
        else
        {
            rigid2D.AddForce(Vector3.left * 1000);
        }
        rigid2D.AddForce(Vector3.up * 1200);
        isZhuan = true;
        Invoke("PanDuan", 1.8f);
    }


    private void Update()
    {
        if (isZhuan)
        {
            transform.RotateAround(zhongXin.position, Vector3.forward, 360 * Time.deltaTime);
        }
    }


    private void PanDuan()
    {
        // IsPlaying is cleared before the panel is shown, so when several deaths each schedule
        // PanDuan, only the first call shows PanelFail.
        if (MonoSingleton<GameCtrl>.Instance.IsPlaying)
        {
            print("玩家死亡 ,jieshuyouxi ");
            MonoSingleton<GameCtrl>.Instance.IsPlaying = false;
            UIManager.Instance.ShowPanel<PanelFail>(panelLevel.Normal);
        }
    }
}
