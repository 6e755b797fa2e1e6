/*
 * What the two scenes would hold, built in code. At start: the loading scene, a main camera and
 * GameLoder with its progress bar, text, start panel and ad frame. When GameScene has loaded: the
 * main camera again, the managers, PanelMain, GameCtrl with its parts, and the touch layer that turns
 * pointer events into GameCtrl's PointDown, PointMove and PointUp.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using proCarMaker;

public static class GameStart
{
    /// <summary>
    /// Runs once at startup, at Unity's default timing, which is after the first scene has loaded;
    /// subscribing to sceneLoaded here lets OnSceneLoaded build the game when GameScene loads
    /// later.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnLoad()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        CreateCamera();

        Transform canvas = new GameObject("Canvas").AddComponent<RectTransform>().transform;
        GameLoder loder = new GameObject("GameLoder").AddComponent<GameLoder>();
        loder._proSlider = Add<Image>("proSlider", canvas);
        loder.txtLoad = Add<Text>("txtLoad", canvas);
        // LoadPanel starts hidden, and its btnStart calls GameLoder.StartGame.
        loder.LoadPanel = Add<RectTransform>("LoadPanel", canvas).gameObject;
        loder.LoadPanel.SetActive(false);
        Add<Button>("btnStart", loder.LoadPanel.transform).onClick.AddListener(loder.StartGame);
        loder.adTrans = Add<RectTransform>("adTrans", canvas);
        loder.adTrans.sizeDelta = new Vector2(540, 337);
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Only GameScene is built; a load of any other scene adds nothing.
        if (scene.name != "GameScene")
        {
            return;
        }
        // Every load of GameScene makes its own camera, managers and GameCtrl, so loading it again
        // builds a second set.
        CreateCamera();
        // Made before PanelMain opens, so code that asks MainManager.Instance gets this object
        // rather than one made by the lazy getter.
        new GameObject("MainManager").AddComponent<MainManager>();
        UIManager.Instance.ShowPanel<PanelMain>();

        // AddComponent runs GameCtrl's Awake at once, before the fields below are set; only its
        // Start, which runs later, sees bg, LvObjTra, SkinCamera and jiGuang filled in.
        GameCtrl ctrl = new GameObject("GameCtrl").AddComponent<GameCtrl>();
        ctrl.bg = Add<SpriteRenderer>("bg", ctrl.transform);
        ctrl.LvObjTra = Child("LvObjTra", ctrl.transform);
        ctrl.SkinCamera = Child("SkinCamera", ctrl.transform);
        ctrl.jiGuang = Child("jiGuang", ctrl.transform);
        // The laser sits 5 units above GameCtrl, with jiGuangBase under it, and stays inactive
        // after this setup.
        ctrl.jiGuang.localPosition = new Vector3(0, 5, 0);
        Child("jiGuangBase", ctrl.jiGuang);
        ctrl.jiGuang.gameObject.SetActive(false);

        GameObject touch = new GameObject("imgPlayCtrl");
        ImgPlayCtrl play = touch.AddComponent<ImgPlayCtrl>();
        EventTrigger trigger = touch.AddComponent<EventTrigger>();
        AddEntry(trigger, EventTriggerType.PointerDown, play.PointDown);
        // Drag events feed PointMove, so moving only calls it while the pointer is held.
        AddEntry(trigger, EventTriggerType.Drag, play.PointMove);
        AddEntry(trigger, EventTriggerType.PointerUp, play.PointUp);
    }

    static void CreateCamera()
    {
        GameObject cam = new GameObject("Main Camera");
        // The MainCamera tag lets Camera.main find it; at z = -10 it looks along +z towards
        // sprites at z = 0.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
    }

    static Transform Child(string name, Transform parent)
    {
        Transform t = new GameObject(name).transform;
        // With false, the child keeps its local values, so it sits at the parent's origin.
        t.SetParent(parent, false);
        return t;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Child(name, parent).gameObject.AddComponent<T>();
    }

    static void AddEntry(EventTrigger trigger, EventTriggerType type, UnityEngine.Events.UnityAction action)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        // The listener drops the event data, so the action gets no pointer position; each call
        // adds an entry, so adding the same type twice runs both actions.
        entry.callback.AddListener(data => action());
        trigger.triggers.Add(entry);
    }
}
