/*
 * Turns a mouse or touch drag into a series of world points about r apart and passes each one to
 * every SpriteCtrl in huaBanList through Hua. v3FingerChu holds the last point sent. Each
 * frame the button is held, the code measures how far the pointer has moved from that point. It
 * then sends the new point, fills the gap with evenly spaced points, or skips a jump that is too
 * long.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameCtrl_Line : MonoSingleton<GameCtrl_Line>
{
    public List<SpriteCtrl> huaBanList;
    public float r = 0.3f;
    public List<Transform> v2NeiDianList = new List<Transform>();
    /// <summary>
    /// Set to a far-off point on release, so a distance measured from it on the press frame
    /// normally exceeds 30 r and sends nothing.
    /// </summary>
    Vector3 v3FingerChu=Vector3.one*100;
    Vector3 v3FingerHou = Vector3.one;
    Vector3 v3buDian = Vector3.zero;
    private int count;
    private int dianCount;
    private float dic;

    private Transform neidian;
    protected override void Init()
    {
       
    }

    void Start()
    {

    }
    void Update()
    {

        if (Input.GetMouseButton(0))
        {
            v3FingerHou= Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
            dic = Vector3.Distance(v3FingerChu, v3FingerHou);
            // A move shorter than 0.9 r sends nothing and leaves v3FingerChu where it is, so small
            // motions add up over frames until they reach one of the bands.
            if (dic>0.9f*r && dic <= r)
            {
                count = huaBanList.Count;
                for (int i = 0; i < count; i++)
                {
                    if (huaBanList[i]&& i < count)
                    {                     
                        huaBanList[i].Hua(v3FingerHou);
                    }
                }                
                v3FingerChu = v3FingerHou;
            }
            else if(dic > r&&dic<r*30)
            {
                // Fills in dianCount = floor(dic / r) points, the last of them at the current
                // position. With r 0.3 and dic 1.0, that makes three points: one third, two thirds
                // and all of the way along.
                dianCount = (int)(dic/r);
                print(dic+"  bu  dian  "+ dianCount);
                for (int i = 1; i <= dianCount; i++)
                {
                    v3buDian = (v3FingerHou - v3FingerChu) * ((float)i / dianCount) + v3FingerChu;
                    count = huaBanList.Count;
                    for (int j = 0; j < count; j++)
                    { 
                        // Destroyed entries compare as false in Unity and are skipped.
                        if (huaBanList[j] && j < count)
                        {                 
                            huaBanList[j].Hua(v3buDian);
                        }
                    }
                   
                }
                v3FingerChu = v3FingerHou;
            }
            else if (dic >= r * 30)
            {
                // A jump of 30 r or more only moves v3FingerChu; no points are sent along the gap.
                v3FingerChu = v3FingerHou;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            v3FingerChu = Vector3.one * 100;

        }
        if (Input.GetMouseButtonDown(0))
        {
            v3FingerChu = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));           
            count = huaBanList.Count;
            for (int i = 0; i < count; i++)
            {
                if (huaBanList[i] && i < count)
                {               
                    huaBanList[i].Hua(v3FingerHou);
                }
            }
        }
    }


    protected override void UnInit()
    {
      
        
    }
  
}
