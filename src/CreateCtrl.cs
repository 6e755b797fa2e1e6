/*
 * Fills a 2D collider's shape with ring prefabs and joins them into one physics body. On Start it
 * tests a grid of points spaced yuan_r apart against the collider and spawns a ring at every point
 * that overlaps it, all under a new parent object. The source is then hidden by scaling it to
 * zero. The parent gets a Rigidbody2D with no gravity and is tagged "ZhuanKuai", the tag EnemyCtrl
 * treats as a rotating block. In Update, mouse buttons build a line or circle of rings at the
 * world origin for testing layouts.
 */
using PathologicalGames;
using proCarMaker;
using UnityEngine;
using UnityEngine.Networking;

public class CreateCtrl : MonoBehaviour
{
    [Header("0 全屋遍历  1 二分衍生")]
    public int Type;
    public bool isWai;
    [Header("Type 0 参数")]
    public int QuanCount = 30;
    [Range(0f, 30f)]
    public float radius = 3;
    [Header("Type 1 参数")]
    private float r = 0.15f;// 缩小一点
    /// <summary>
    /// Spacing between rings in world units, used both for the grid and for the lines built in
    /// Update.
    /// </summary>
    private float yuan_r = 0.22f;
    private Collider2D polygonCollider;
    private int x, y;
    private GameObject parent;
    private Vector2 v2;
    /// <summary>
    /// 角度
    /// </summary>
    private float angle;
    void Start()
    {
        polygonCollider = GetComponent<Collider2D>();
        x = (int)transform.position.x;
        y = (int)transform.position.y;

        parent = new GameObject();
        // Grid indices run 80 each way from the position truncated to int and are then multiplied
        // by yuan_r. For a position x of 10, i runs from -70 to 89, which covers world x from
        // -15.4 to 19.58.
        for (int i = x - 80; i < x + 80; i++)
        {
            for (int j = y - 80; j < y + 80; j++)
            {
                v2 = new Vector2(yuan_r * i, yuan_r * j);

                if (polygonCollider.OverlapPoint(v2))
                {
                    // Start uses Quan_Max when isWai is set, while the builders in Update use
                    // Quan_Max_Co for the same flag.
                    if (isWai)
                        Instantiate(Resources.Load("GameBox/Quan_Max"), v2, Quaternion.identity, parent.transform);
                    else
                        Instantiate(Resources.Load("GameBox/Quan_Max_Co"), v2, Quaternion.identity, parent.transform);
                }
            }
        }
        transform.localScale = Vector3.zero;
        parent.AddComponent<Rigidbody2D>();
        // Mass equals the number of rings, so larger shapes are heavier.
        parent.GetComponent<Rigidbody2D>().mass = parent.transform.childCount;
        parent.GetComponent<Rigidbody2D>().drag = 0.3f;
        parent.GetComponent<Rigidbody2D>().gravityScale = 0;
        parent.tag = "ZhuanKuai";
        parent.name = parent.transform.childCount + "Max_Wai";
    }

    void Update()
    {
        // Type 0: a right click builds a horizontal row and a middle click builds a vertical
        // column of QuanCount rings, both starting at the origin.
        if (Type == 0)
        {
            if (Input.GetMouseButtonDown(1))
            {
                parent = new GameObject();
                for (int i = 0; i < QuanCount; i++)
                {
                    v2 = new Vector2(yuan_r * i, 0);
                    if (isWai)
                        Instantiate(Resources.Load("GameBox/Quan_Max_Co"), v2, Quaternion.identity, parent.transform);
                    else
                        Instantiate(Resources.Load("GameBox/Quan_Max"), v2, Quaternion.identity, parent.transform);
                }


            }
            if (Input.GetMouseButtonDown(2))
            {
                parent = new GameObject();
                for (int i = 0; i < QuanCount; i++)
                {
                    v2 = new Vector2(0, yuan_r * i);
                    if (isWai)
                        Instantiate(Resources.Load("GameBox/Quan_Max_Co"), v2, Quaternion.identity, parent.transform);
                    else
                        Instantiate(Resources.Load("GameBox/Quan_Max"), v2, Quaternion.identity, parent.transform);
                }
                return;
            }
        }
        else if(Type==1)
        {
            if (Input.GetMouseButtonDown(1))
            {
                parent = new GameObject();
                angle = 0;//起始角度

                for (int i = 0; i < QuanCount; i++)
                {
                    // 将角度转换为弧度
                    float angleInRadians = angle * Mathf.PI / 180f;

                    // 计算顶点的x和y坐标
                    float x = radius * Mathf.Cos(angleInRadians);
                    // These local x and y hide the grid fields of the same names.
                    float y = radius * Mathf.Sin(angleInRadians);
                    v2 = new Vector2(x, y);

                    // 在顶点处生成
                    if (isWai)
                        Instantiate(Resources.Load("GameBox/Quan_Max_Co"), v2, Quaternion.identity, parent.transform);
                    else
                        Instantiate(Resources.Load("GameBox/Quan_Max"), v2, Quaternion.identity, parent.transform);

                    // 增加角度，准备下一个顶点
                    angle += 360f / QuanCount;
                }
            }
        }
    }
}
