/*
 * Builds the CustomTree scene from code, with two size layouts, and runs one test of decorating,
 * unlocking and saving the tree. Layout is called once per size and overwrites _homes, _garlandWps
 * and _lock on each call, so those fields refer to the Size2 layout, and _tree is taken from Size2
 * as well. The test drags toys and the garland between the cupboard and the tree, buys to fade the
 * lock panel, saves, reloads and checks that the tree is restored. Drag and Near come from
 * CustomEggTests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The CustomTree scene, CustomTreeController with the tree, the cupboard, toys 0-3, garland 4, the lock panel and the save button.</summary>
public class CustomTreeTests : EngineTest
{
    /// <summary>
    /// Camera of the tree scene, set when CustomTree loads; it is passed to the shared Drag helper.
    /// </summary>
    private Camera _camera;
    private GameObject _lock;
    private TMPro.TextMeshPro _lockText;
    private List<Transform> _homes, _garlandWps;
    private Transform _tree;

    /// <summary>
    /// A toy prefab with a 0.8-unit collider and a drag component bound to its own UI item.
    /// </summary>
    private static AbstractCustomTreeItem Toy(int id)
    {
        GameObject go = new GameObject("Toy" + id);
        go.AddComponent<tk2dSprite>();
        go.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
        tk2dUIItem item = go.AddComponent<tk2dUIItem>();
        go.AddComponent<tk2dUIDragItem>().uiItem = item;
        return go.AddComponent<CustomTreeToy>().Set("id", id).Set("uiItem", item);
    }

    /// <summary>
    /// A garland prefab with a Default part and an OnTree part, each with its own sprite, 2 by 0.6
    /// collider and UI item. The drag component is bound to the Default part.
    /// </summary>
    private static AbstractCustomTreeItem Garland(int id)
    {
        GameObject go = new GameObject("Garland" + id);
        tk2dUIItem[] items = new[] { "Default", "OnTree" }.Select(name =>
        {
            GameObject part = go.Child(name);
            part.AddComponent<tk2dSprite>();
            part.AddComponent<BoxCollider>().size = new Vector3(2, 0.6f, 0.2f);
            return part.AddComponent<tk2dUIItem>();
        }).ToArray();
        // The on-tree part starts hidden; the test expects it to be shown once the garland is on
        // the tree.
        items[1].gameObject.SetActive(false);
        tk2dUIDragItem drag = go.AddComponent<tk2dUIDragItem>();
        drag.uiItem = items[0];
        return go.AddComponent<CustomTreeGarland>().Set("id", id).Set("uiItem", items[0])
            .Set("defaltSprite", items[0].GetComponent<tk2dSprite>()).Set("onTreeSprite", items[1].GetComponent<tk2dSprite>())
            .Set("defaltItem", items[0]).Set("onTreeItem", items[1]).Set("dragComponent", drag);
    }

    /// <summary>One layout (the scene holds one per screen size): tree, cupboard with a home per toy id, lock panel.</summary>
    private GameObject Layout(GameObject root, string name, TreeToysList toys)
    {
        GameObject layout = root.Child(name);
        layout.SetActive(false);
        GameObject tree = layout.Child("Tree");
        tree.transform.position = new Vector3(-3, 0, 0);
        tree.AddComponent<BoxCollider>().size = new Vector3(5, 8, 1);
        // Four garland waypoints at x -3 and y 2, 0.5, -1 and -2.5.
        _garlandWps = Enumerable.Range(0, 4).Select(i => Minigame.At(tree, "GarlandWp" + i, -3, 2 - i * 1.5f, -1)).ToList();
        CustomTree customTree = tree.AddComponent<CustomTree>().Set("garalndsWp", _garlandWps);
        GameObject cupboard = layout.Child("CupBoard");
        cupboard.transform.position = new Vector3(5, 0, 0);
        cupboard.AddComponent<BoxCollider>().size = new Vector3(4, 8, 1);
        // Five cupboard homes at x 4 and y 3, 1.5, 0, -1.5 and -3, one for each item id 0-4.
        _homes = Enumerable.Range(0, 5).Select(i => Minigame.At(cupboard, "Home" + i, 4, 3 - i * 1.5f, -1)).ToList();
        CustomCupBoard customCupBoard = cupboard.AddComponent<CustomCupBoard>();
        customCupBoard.homeWps = _homes;
        _lock = layout.Child("LockPanel");
        _lockText = _lock.Child("Text").AddComponent<TMPro.TextMeshPro>();
        layout.AddComponent<CustomTreeController>().Set("lockedPanel", _lock).Set("uTxt", _lockText)
            .Set("spriteHideByBuying", new List<tk2dBaseSprite> { _lock.Child("Sprite").AddComponent<tk2dSprite>() })
            .Set("config", toys).Set("cupBoard", customCupBoard).Set("tree", customTree);
        return layout;
    }

    private void Register()
    {
        // The config lists toys 0-3 followed by garland 4.
        TreeToysList toys = ScriptableObject.CreateInstance<TreeToysList>();
        using (Prefabs.Building())
            toys.toys = Enumerable.Range(0, 4).Select(Toy).Append(Garland(4)).ToList();
        SceneManager.RegisterScene(LevelId.CustomTree.ToString(), () =>
        {
            GameHost.SceneContext();
            _camera = Minigame.UiCamera();
            GameObject root = new GameObject("CustomTree");
            GameObject size1 = Layout(root, "Size1", toys), size2 = Layout(root, "Size2", toys);
            _tree = size2.transform.Find("Tree");
            CustomTreeSaveButton save = Minigame.At(root, "Save", -7, -4).gameObject.AddComponent<CustomTreeSaveButton>().Set("_levelId", LevelId.MainMenu);
            root.AddComponent<CustomTreeSelectSizeObject>().Set("size1", size1).Set("size2", size2).Set("button", save);
        });
    }

    /// <summary>
    /// Single requires exactly one live item with the given id and throws if there are none or
    /// several.
    /// </summary>
    private static AbstractCustomTreeItem Item(int id) => Object.FindObjectsOfType<AbstractCustomTreeItem>().Single(i => i.ID == id);

    private void Drag(int id, Vector3 to) => CustomEggTests.Drag(_camera, Item(id).transform.position, to);

    [Fact]
    public void ToysGoOnTheTreeOrBackTheTreeIsSavedAndRestoredAndAPurchaseFadesTheLock()
    {
        GameHost.Launch();
        Register();
        LoadLevel(LevelId.CustomTree);
        EngineLoop.Frame();
        // At start, every item is at its home, none is on the tree, and the lock panel is shown.
        Assert.All(Enumerable.Range(0, 5), id => CustomEggTests.Near(_homes[id].position, Item(id).transform.position));
        Assert.DoesNotContain(Object.FindObjectsOfType<AbstractCustomTreeItem>(), i => i.OnTree);
        Assert.True(_lock.activeInHierarchy);

        // A toy stays where it is dropped on the tree; one dropped beside it goes back; one taken off the tree to the cupboard goes home.
        Drag(2, new Vector3(-3, 1, 0));
        Assert.True(Item(2).OnTree);
        Assert.Same(_tree, Item(2).transform.parent);
        // A toy on the tree is expected at z -1.
        CustomEggTests.Near(new Vector3(-3, 1, -1), Item(2).transform.position);
        // The tree collider spans x -5.5 to -0.5 and the cupboard spans x 3 to 7, so a drop at x 1
        // hits neither, and the toy is expected back home after a second.
        Drag(1, new Vector3(1, 0, 0));
        EngineLoop.Run(1f);
        CustomEggTests.Near(_homes[1].position, Item(1).transform.position);
        Drag(0, new Vector3(-2, -1, 0));
        Assert.True(Item(0).OnTree);
        // The point (5, 0) is the cupboard centre, so the toy leaves the tree and goes to its
        // home.
        Drag(0, new Vector3(5, 0, 0));
        EngineLoop.Run(1f);
        Assert.False(Item(0).OnTree);
        CustomEggTests.Near(_homes[0].position, Item(0).transform.position);

        // The garland snaps to its waypoint and shows its on-tree sprite.
        Drag(4, new Vector3(-3, 0, 0));
        EngineLoop.Run(1f);
        Assert.True(Item(4).OnTree);
        CustomEggTests.Near(_garlandWps[3].position, Item(4).transform.position);
        Assert.False(Item(4).transform.Find("Default").gameObject.activeSelf);
        Assert.True(Item(4).transform.Find("OnTree").gameObject.activeSelf);

        // A purchase fades the lock panel out over a second.
        GooglePlayBilling.BillingClient.TestPurchase("shelves");
        EngineLoop.Run(0.5f);
        Assert.InRange(_lockText.color.a, 0.1f, 0.9f);
        EngineLoop.Run(0.6f);
        Assert.False(_lock.activeInHierarchy);

        Tap(_camera, new Vector3(-7, -4, 0));
        Assert.True(EngineLoop.RunUntil(() => Resolve<LevelChanger>().CurrentLevel == LevelId.MainMenu && !Resolve<LevelChanger>().IsLoading, 10f));
        // After the save and a trip to MainMenu, the reload must restore the unlock, items 2 and 4
        // on the tree at their positions, and the rest at home.
        LoadLevel(LevelId.CustomTree);
        EngineLoop.Frame();
        Assert.False(_lock.activeInHierarchy);
        Assert.Equal(new[] { 2, 4 }, Object.FindObjectsOfType<AbstractCustomTreeItem>().Where(i => i.OnTree).Select(i => i.ID).OrderBy(i => i));
        CustomEggTests.Near(new Vector3(-3, 1, -1), Item(2).transform.position);
        CustomEggTests.Near(_garlandWps[3].position, Item(4).transform.position);
        Assert.True(Item(4).transform.Find("OnTree").gameObject.activeSelf);
        Assert.All(new[] { 0, 1, 3 }, id => CustomEggTests.Near(_homes[id].position, Item(id).transform.position));
    }
}
