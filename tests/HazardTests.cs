using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HazardTests
{
    static void Level(int lv) => Play.Start("{\"currentLV\":" + lv + ",\"isNewPlayer\":false}");

    static List<Transform> Pooled(string name)
    {
        Transform pool = Play.Obj("CreateObj").transform;
        List<Transform> found = new List<Transform>();
        for (int i = 0; i < pool.childCount; i++)
            if (pool.GetChild(i).name == name && pool.GetChild(i).gameObject.activeSelf) found.Add(pool.GetChild(i));
        return found;
    }

    static bool Dead(string path) => !Play.Obj(path).GetComponent<Collider2D>().enabled;

    static Vector2 Velocity(string path) => Play.Obj(path).GetComponent<Rigidbody2D>().velocity;

    // The dead character is out of playerList, and PanelFail follows.
    static void CharacterFails()
    {
        Assert.Empty(GameCtrl.Instance.playerList);
        Play.Run("wait 2");
        Assert.True(Play.Shown("Canvas/Normal/PanelFail"));
    }

    static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.001f;

    static Transform Point(float x, float y)
    {
        Transform t = new GameObject("p").transform;
        t.position = new Vector3(x, y, 0);
        return t;
    }

    [Fact]
    public void BarrelBlowsUpItsNeighbourOnceAndKillsEveryoneInRange()
    {
        Level(2);
        Vector3 tong0 = Play.Obj("Tong0").transform.position;
        Play.Run("hit Tong0 Block/Quan_Max_Co");
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
        Assert.Null(Play.Obj("Tong0"));
        Assert.Null(Play.Obj("Tong1"));
        // Tong1 reaches Tong0 again in the chain; each barrel still goes off only once.
        List<Transform> booms = Pooled("tongBoom");
        Assert.Equal(2, booms.Count);
        Assert.Contains(booms, b => Near(b.position, tong0 + Vector3.up * 0.3f));
        Assert.True(Dead("Enemy") && Dead("Player0"));
        Assert.True(Velocity("Enemy").x > 0 && Velocity("Player0").x < 0);
        Assert.Empty(GameCtrl.Instance.enemyList);
        CharacterFails();
    }

    [Fact]
    public void WindPushesABlockOnceAlongTheFansRightAxis()
    {
        Level(2);
        string o = Play.Run("hit Feng Block/Quan_Max_Co", "hit Feng Block/Quan_Max_Co[5]");
        Assert.Single(o.Split('\n'), l => l.StartsWith("chui"));
        Assert.Equal(new Vector2(8, 0), Velocity("Block"));
    }

    [Fact]
    public void CannonFiresShellsThatBlowUpOnWhatTheyTouch()
    {
        Level(3);
        Transform fire = Play.Obj("PaoTai/firePos").transform;
        int before = Pooled("PaoDan").Count;
        Assert.True(before >= 1);
        Play.Run("wait 3");
        List<Transform> shells = Pooled("PaoDan");
        Assert.Equal(before + 1, shells.Count);
        Assert.True(Play.Shown("PaoTai/smoke"));
        Transform shell = shells[shells.Count - 1];
        Assert.True(Near(fire.position, shell.position));
        Assert.Equal(fire.rotation, shell.rotation);
        Assert.True(Near(fire.forward * 8, shell.GetComponent<Rigidbody2D>().velocity));

        Play.Run("hit PaoDan[" + (shells.Count - 1) + "] Enemy");
        Assert.True(Dead("Enemy"));
        Assert.False(shell.gameObject.activeSelf);
        Assert.Equal(Vector2.zero, shell.GetComponent<Rigidbody2D>().velocity);
        Assert.True(Near(fire.position, Pooled("Boom")[0].position));
    }

    [Fact]
    public void PunchTrapPunchesOnceEvenWhenSlowAndItsGloveKills()
    {
        Level(3);
        Transform quan = Play.Obj("Quan").transform;
        Play.Run("hit Quan Block/Quan_Max_Co 0.1 0", "wait 0.3");
        Assert.Equal(5f, quan.localScale.y, 3);
        // Until the animation's ShouHui, a second block does nothing.
        quan.localScale = Vector3.one;
        Play.Run("hit Quan Block/Quan_Max_Co[7] 9 0", "wait 0.5");
        Assert.Equal(1f, quan.localScale.y);

        // The stretched glove reaches x 0.7: the enemy stands left of it, the character is put right of it.
        quan.localScale = new Vector3(1, 5, 1);
        Play.Obj("Player0").transform.position = new Vector3(1, -3, 0);
        Play.Run("hit Quan/QuanTao Enemy", "hit Quan/QuanTao Player0");
        Assert.True(Dead("Enemy") && Dead("Player0"));
        Assert.True(Velocity("Enemy").x < 0 && Velocity("Enemy").y > 0);
        Assert.True(Velocity("Player0").x > 0 && Velocity("Player0").y > 0);
        CharacterFails();
    }

    [Fact]
    public void SpikeKillsOnAnyContact()
    {
        Level(3);
        Play.Run("hit DiCi Enemy", "hit DiCi Player0");
        Assert.True(Dead("Enemy") && Dead("Player0"));
        CharacterFails();
    }

    [Fact]
    public void RingFillerFillsItsShapeAndBuildsRowsColumnsAndCircles()
    {
        Play.Start();
        GameObject shape = new GameObject("Shape");
        shape.transform.position = new Vector3(0.44f, 0.66f, 0);
        shape.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-0.1f, -0.1f), new Vector2(1.1f, -0.1f), new Vector2(-0.1f, 1.1f) };
        CreateCtrl ctrl = shape.AddComponent<CreateCtrl>();
        ctrl.QuanCount = 6;
        Play.Run("wait 0.1");

        Transform filled = Play.Obj("15Max_Wai").transform;
        Assert.Equal(15, filled.childCount);
        Assert.Equal("ZhuanKuai", filled.tag);
        Rigidbody2D body = filled.GetComponent<Rigidbody2D>();
        Assert.True(body.mass == 15 && body.drag == 0.3f && body.gravityScale == 0);
        Assert.Equal(Vector3.zero, shape.transform.localScale);
        for (int i = 0; i < filled.childCount; i++)
        {
            Vector3 p = filled.GetChild(i).position;
            Assert.Equal(0, (float)System.Math.Round(p.x / 0.22f) * 0.22f - p.x, 3);
            Assert.Equal(0, (float)System.Math.Round(p.y / 0.22f) * 0.22f - p.y, 3);
            p -= shape.transform.position;
            Assert.True(p.x > -0.1f && p.y > -0.1f && p.x + p.y < 1);
        }

        Play.Run("down 540 1124 1", "up", "down 540 1124 2", "up");
        Transform[] rows = EngineLoop.Roots().Where(g => g.name == "New Game Object").Select(g => g.transform).ToArray();
        Assert.Equal(2, rows.Length);
        Assert.Equal(6, rows[0].childCount);
        Assert.True(Near(new Vector3(1.1f, 0, 0), rows[0].GetChild(5).position));
        Assert.True(Near(new Vector3(0, 1.1f, 0), rows[1].GetChild(5).position));

        ctrl.Type = 1;
        Play.Run("down 540 1124 1", "up");
        Transform circle = EngineLoop.Roots().Last(g => g.name == "New Game Object").transform;
        Assert.Equal(6, circle.childCount);
        for (int i = 0; i < 6; i++) Assert.Equal(3f, circle.GetChild(i).position.magnitude, 3);
    }

    [Fact]
    public void LineCutterFillsLongDragsAndSkipsJumps()
    {
        Play.Start("{\"isNewPlayer\":false}");
        Play.Obj("imgPlayCtrl").SetActive(false);
        SpriteCtrl block = Play.Obj("Lv1(Clone)/Block").GetComponent<SpriteCtrl>();
        GameCtrl_Line line = new GameObject("Line").AddComponent<GameCtrl_Line>();
        line.huaBanList = new List<SpriteCtrl> { block };

        // A jump of more than 30 r (9 units) cuts nothing, and nothing cuts once the button is up.
        Play.Run("down " + Play.Px(new Vector3(0.5f, -4.6f, 0)), "move " + Play.Px(new Vector3(0.5f, 4.6f, 0)), "up",
            "move " + Play.Px(new Vector3(0.5f, 0.5f, 0)), "wait 0.1");
        Assert.Equal(40, block.transform.childCount);

        // One long move across the block is filled with points about r apart all along it: the block splits in two.
        Play.Run("down " + Play.Px(new Vector3(0.5f, -0.6f, 0)), "move " + Play.Px(new Vector3(0.5f, 1.6f, 0)), "up", "wait 0.1");
        Transform piece = Play.Obj("LvObjTra/Parent(Clone)").transform;
        foreach (Transform part in new[] { block.transform, piece })
            for (int i = 0; i < part.childCount; i++)
                Assert.True(System.Math.Abs(part.GetChild(i).position.x - 0.5f) > 0.4f);
        Assert.True(block.transform.childCount >= 8 && piece.childCount >= 8);
    }

    [Fact]
    public void ConcavePolygonsTriangulateInEitherWindingAndAnglesAreSigned()
    {
        Vector2[] arrow = { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3), new Vector2(2, 1), new Vector2(0, 3) };
        List<Transform> ccw = arrow.Select(p => Point(p.x, p.y)).ToList();
        foreach (List<Transform> poly in new[] { ccw, Enumerable.Reverse(ccw).ToList() })
        {
            int[] tri = Triangulator.Triangulate(poly);
            Assert.Equal(3 * (poly.Count - 2), tri.Length);
            float area = 0;
            for (int t = 0; t < tri.Length; t += 3)
            {
                Vector2 a = poly[tri[t]].position, b = poly[tri[t + 1]].position, c = poly[tri[t + 2]].position;
                float cross = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
                Assert.True(cross < 0);
                area -= cross / 2;
                // No other corner lies inside or on an ear.
                foreach (Transform q in poly.Where((q, i) => i != tri[t] && i != tri[t + 1] && i != tri[t + 2]))
                {
                    Vector2 p = q.position;
                    bool inside = Side(a, b, p) <= 0 && Side(b, c, p) <= 0 && Side(c, a, p) <= 0;
                    Assert.False(inside);
                }
            }
            Assert.Equal(8f, area, 3);
        }
        Assert.Empty(Triangulator.Triangulate(ccw.Take(2).ToList()));

        Assert.Equal(90f, SpriteCtrl.AngleSigned(Vector3.right, Vector3.up, Vector3.forward), 3);
        Assert.Equal(-90f, SpriteCtrl.AngleSigned(Vector3.right, Vector3.up, -Vector3.forward), 3);
        Assert.Equal(-135f, SpriteCtrl.AngleSigned(Vector3.right, new Vector3(-1, -1, 0), Vector3.forward), 3);
    }

    static float Side(Vector2 a, Vector2 b, Vector2 p) => (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
}
