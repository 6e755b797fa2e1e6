/*
 * A carvable block made of many small child points. Hua deletes the points under the finger. FenLi
 * then checks whether the ring of points around the cut is still one connected group, and
 * BuDianCreate patches gaps with filler points named "bu". Any points cut off from the rest are
 * moved under a new GameBox/Parent object, which is set up through Info. After every cut, mass is
 * set again to the number of points that are not fillers. BeiChui gives a one-time wind push.
 */
using proCarMaker;
using System.Collections.Generic;
using UnityEngine;

public class SpriteCtrl : MonoBehaviour
{
    /// <summary>
    /// Active child points that take part in cutting and in the connection checks. Info rebuilds
    /// it; Hua and FenLi shrink it.
    /// </summary>
    public List<Transform> v2List = new List<Transform>();
    /// <summary>
    /// Points in the band just outside the finger circle, out to r_finger plus 2 * yuanDist. Hua
    /// fills it and FenLi uses it up.
    /// </summary>
    List<Transform> daQuanList = new List<Transform>();
    List<Transform> unEnableList = new List<Transform>();
    /// <summary>
    /// Points in the band that are closer than r_finger + yuanDist and are not fillers. Pairs taken
    /// from it get filler points.
    /// </summary>
    List<Transform> zhongQuanList = new List<Transform>();
    List<Transform> Firstpos = new List<Transform>();
    private List<Transform> diyiList = new List<Transform>();

    public bool isNew;
    public bool isQuanCollo;
    float r_finger;
    float yuanDist;
    Vector2 v2Finger;
    Rigidbody2D rigi2d;
    float dista1;
    float dista2;
    float dista_0;
    bool isBeiChu;
    Vector2 v3bu;
    GameObject buObj;

    private void Awake()
    {
        
        rigi2d = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        r_finger = MonoSingleton<GameCtrl>.Instance.fingerRadius;
        yuanDist = MonoSingleton<GameCtrl>.Instance.quan_r;
        isBeiChu = false;
        // Lists are built here only when isNew is false; otherwise Info must be called directly,
        // as FenLi does for pieces it splits off.
        if (!isNew)
        {
            Info(isQuanCollo);
        }

        // Squared distances are compared throughout, so no square roots are needed. With r_finger
        // 0.5 and yuanDist 0.1: dista1 = 0.49 (band edge 0.7), dista_0 = 0.36 (0.6) and dista2 =
        // 0.024, so two points count as neighbours when they are closer than about 0.155.
        dista1 = (r_finger + yuanDist * 2) * (r_finger + yuanDist * 2);
        dista2 = yuanDist * 2.4f * yuanDist;
        dista_0 = (r_finger + yuanDist) * (r_finger + yuanDist);
    }
    
    /// <summary>
    /// Rebuilds the lists from the current children: active ones go to v2List and inactive ones to
    /// unEnableList. Mass counts every child not named "bu", active or not, so fillers add no
    /// weight. The body is then made Dynamic and registered in GameCtrl.spriteCtrlList. isCol
    /// becomes isQuanCollo, so a piece keeps the filler prefab of the block it came from.
    /// </summary>
    public void Info(bool isCol=true)
    {
        print("自动生成");
        isQuanCollo = isCol;
        v2List.Clear();
        rigi2d = GetComponent<Rigidbody2D>();
        isBeiChu = false;
        unEnableList.Clear();
        mass = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            if(transform.GetChild(i).gameObject.activeSelf)
            {
                v2List.Add(transform.GetChild(i));
            }
            else
            {
                unEnableList.Add(transform.GetChild(i));
            }
            if (transform.GetChild(i).name!= "bu")
            {
                mass++;
            }
        }
        rigi2d.mass = mass;
        rigi2d.bodyType = RigidbodyType2D.Dynamic;
        MonoSingleton<GameCtrl>.Instance.spriteCtrlList.Add(this);
    }
    
    public void BeiChui(Transform feng,float lidu)
    {
        if (isBeiChu)
        {
            return;
        }
        isBeiChu = true;
        print("chui ");
        // The impulse is scaled by mass, so the change in velocity equals lidu whatever the size.
        // With mass 12 and lidu 10, the impulse is 120 and the change is 10 along feng.right.
        // isBeiChu limits this to once until Info or Start resets it.
        rigi2d.AddForce(feng.right *rigi2d.mass*lidu, ForceMode2D.Impulse);
    }
    


    float distance;
    int num;
    int num_2;
    int mass;
    int colloiderNum;
    int budianCount;
    int count;
    public void Hua(Vector3 v3)
    {
        if (UIManager.Instance.GetPanel<PanelMain>().Panel_NewPlayer.activeSelf)
        {
            UIManager.Instance.GetPanel<PanelMain>().Panel_NewPlayer.SetActive(false);
        }
        v2Finger = v3;
        daQuanList.Clear();
        zhongQuanList.Clear();
       
        
        for( int i = 0;i< v2List.Count; i++)
            {
            if (!v2List[i])
            {
                print(i);
            }
            // One pass sorts every point. Points within r_finger are deleted, points out to dista1
            // join the band, and band points within dista_0 that are not fillers also join
            // zhongQuanList.
            distance = (v2List[i].position - v3).sqrMagnitude;
            if (distance <= r_finger * r_finger)
            {
                Destroy(v2List[i].gameObject);
                v2List.RemoveAt(i);
                // Stepping back keeps the element that shifted into slot i from being skipped.
                i--;
               if(UIManager.Instance.GetPanel<PanelMain>() != null&& UIManager.Instance.GetPanel<PanelMain>().btnSkin.gameObject.activeSelf)
                {
                    UIManager.Instance.GetPanel<PanelMain>().btnSkin.gameObject.SetActive(false);
                }
                continue;
            }
            if (distance>r_finger * r_finger&& distance < dista1)
            {
                daQuanList.Add(v2List[i]);
                if (distance < dista_0&&v2List[i].name!="bu")
                {
                    zhongQuanList.Add(v2List[i]);
                }
            }
            // Once there are more than 30 entries, the list is emptied completely; points later in
            // the loop can fill it again.
            while (zhongQuanList.Count>30)
            {
                zhongQuanList.RemoveRange(0,zhongQuanList.Count);
            }                       
        }
        FenLi();
    }

    private void FenLi()
    {
        Firstpos.Clear();
        colloiderNum = 0;
        num = v2List.Count;
        // When fewer than 10 points remain and none of them is a real (non-filler) point, the
        // whole block is destroyed.
        if (num<10)
        {
            for (int i = 0; i < num; i++)
            {
                if (v2List[i].name!="bu")
                {
                    colloiderNum++;
                }
            }
            if (colloiderNum <= 0)
            {
                print("太小了 消除");
                Destroy(gameObject);
                return;
            }
        }

        if (daQuanList.Count > 0)
        {
            diyiList.Clear();
            diyiList.Add(daQuanList[0]);
            daQuanList.Remove(daQuanList[0]);
            num = 1;
            num_2 = daQuanList.Count;
            // Flood fill from the first band point. Every point added to diyiList pulls in each
            // remaining band point within dista2 of it, and num grows so the new points are
            // scanned too. Band points still left afterwards cannot be reached from the first one,
            // which means the cut went right across the block.
            for (int i = 0; i < num; i++)
            {             
                for (int j = 0; j < num_2; j++)
                {

                    if ((diyiList[i].position - daQuanList[j].position).sqrMagnitude < dista2)
                    {
                        diyiList.Add(daQuanList[j]);
                        daQuanList.RemoveAt(j);
                        j--;
                        num_2--;
                        num++;
                    }
                }

            }
            // Fillers join v2List before the second flood fill, so they can link points across the
            // edge of the cut.
            BuDianCreate();
        }


        if (daQuanList.Count > 0)
        {
            print("创建新的父物体");
            Firstpos.Add(v2List[0]);
            v2List.Remove(v2List[0]);
            num = 1;
            num_2 = v2List.Count;
            // Second flood fill, over all of v2List starting from its first point. The group that
            // is reached, Firstpos, stays on this block; everything left over moves to a single
            // new parent.
            for (int i = 0; i < num; i++)
            {
                for (int j = 0; j < num_2; j++)
                {
                    if ((Firstpos[i].position - v2List[j].position).sqrMagnitude < dista2)
                    {
                        Firstpos.Add(v2List[j]);
                        v2List.RemoveAt(j);
                        j--;
                        num_2--;
                        num++;
                    }
                }
            }
            if (v2List.Count > 0)
            {
                colloiderNum = 0;
                for (int i = 0; i < v2List.Count; i++)
                {
                    if (v2List[i].name != "bu")
                    {
                        colloiderNum++;
                    }
                }
                // If the leftover holds only fillers, it is destroyed instead of becoming a body.
                if (colloiderNum <= 0)
                {
                    print("太小了 消除");
                    for (int k = 0; k < v2List.Count; k++)
                    {
                        Destroy(v2List[k].gameObject);
                    }
                }
                else
                {
                    // The new parent is placed at the first leftover point, and Info on it
                    // rebuilds its lists and mass and registers it.
                    GameObject g_Fu = Instantiate(Resources.Load<GameObject>("GameBox/Parent"));
                    g_Fu.transform.parent = MonoSingleton<GameCtrl>.Instance.LvObjTra;
                    g_Fu.transform.position = v2List[0].position;
                    for (int i = 0; i < v2List.Count; i++)
                    {
                        v2List[i].transform.parent = g_Fu.transform;
                    }
                    g_Fu.GetComponent<SpriteCtrl>().Info(isQuanCollo);
                }
                
            }
            v2List.Clear();
            for (int i = 0; i < Firstpos.Count; i++)
            {
                v2List.Add(Firstpos[i]);
            }
        }
       
        mass = 0;
        for (int i = 0; i < v2List.Count; i++)
        {
            if (v2List[i].name!="bu")
            {
                mass++;
            }                       
        }
        // Mass is recalculated for the points that remain, so a smaller piece weighs less.
        rigi2d.mass = mass;
    }
    float disa3;
    float disa4;
    /// <summary>
    /// For each pair in zhongQuanList whose squared distance lies between disa4 and disa3 (that is,
    /// between yuanDist and about 1.95 * yuanDist apart), one filler is placed at the midpoint,
    /// since k = 1 and budianCount = 1 give a factor of 1/2. With yuanDist 0.1, points 0.15 apart
    /// get a filler 0.075 from each.
    /// </summary>
    void BuDianCreate()
    {
        disa3 = yuanDist*3.8f*yuanDist;
        disa4 = yuanDist * yuanDist;
        if (zhongQuanList.Count>1)
        {
            count = 0;
            for (int i = 0; i < zhongQuanList.Count-1; i++)
            {              
                for (int j = i+1; j < zhongQuanList.Count; j++)
                {
                    distance = (zhongQuanList[i].position - zhongQuanList[j].position).sqrMagnitude;
                    if (distance>= disa4&& distance<= disa3)
                    {
                        budianCount = 1;
                        
                        for (int k = 1; k <= budianCount; k++)
                        {
                            v3bu = (zhongQuanList[j].position - zhongQuanList[i].position) * ((float)k /(budianCount+ 1)) + zhongQuanList[i].position;
                            // isQuanCollo chooses which of the two prefabs the filler uses.
                            if(isQuanCollo)
                            {                               
                                buObj =  Instantiate(Resources.Load("GameBox/Quan_Max"), v3bu, Quaternion.identity, transform) as GameObject;

                            }
                            else
                            {
                                buObj = Instantiate(Resources.Load("GameBox/Quan_Max_Co"), v3bu, Quaternion.identity, transform) as GameObject;
                            }
                            
                            buObj.name = "bu";                            
                          
                            v2List.Add(buObj.transform);
                            count++;
                            if(count>=40)
                            {
                                // After 40 fillers, setting both i and j to Count ends both loops.
                                i = j = zhongQuanList.Count;
                            }
                            
                        }
                    }
                    
                }                
            }
        }
       
    }

    /// <summary>
    /// Signed angle from v1 to v2 in degrees, with its sign taken about n. For v1 = right, v2 = up
    /// and n = forward, the cross product is forward, so atan2(1, 0) gives 90.
    /// </summary>
    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        return Mathf.Atan2(
    Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }
}
