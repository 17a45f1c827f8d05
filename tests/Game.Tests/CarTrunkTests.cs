/*
 * Drives the car-trunk minigame through simulated mouse drags. The constructor registers a scene
 * builder that makes two buckets and a hidden product template and wires them into the controller
 * by private field. It then launches the host, marks a round finished and loads the level. The
 * builder stores the camera and the bucket list in fields that the helpers and tests read, so the
 * level must load before either is used. Products and Drop are the steps both tests repeat: find
 * the live products, then press, move and release over one and let the engine settle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>CarTrunkController + DragProduct + CarBucket, the Win popup and the way back to the transition.</summary>
public class CarTrunkTests : EngineTest
{
    private Camera _camera;
    private List<CarBucket> _buckets;

    public CarTrunkTests()
    {
        Minigame.WinPopup();
        Minigame.EmptyScene(LevelId.MinigameTransition);
        SceneManager.RegisterScene(LevelId.CarTrunk.ToString(), () =>
        {
            GameHost.SceneContext();
            _camera = Minigame.UiCamera();
            GameObject root = new GameObject("CarTrunk");
            CarTrunkController controller = root.AddComponent<CarTrunkController>();
            GameObject template = root.Child("DragProduct");
            // The template stays inactive, so only the products the controller spawns from it are
            // live.
            template.SetActive(false);
            _buckets = Enumerable.Range(0, 2).Select(i =>
            {
                // The buckets stand at x 2 and x 6 (2 + i * 4) on y 2. Wp1 sits 1.5 above each
                // bucket and Wp2 on its centre, which is where a dropped product ends up, as the
                // tests assert.
                Transform t = root.At("Bucket" + i, 2 + i * 4, 2);
                // A drop aimed at a bucket's position lands inside this 2x2 collider.
                t.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
                return t.gameObject.AddComponent<CarBucket>().Set("_carTrunkController", controller)
                    .Set("_openSprite", t.gameObject.Child("Open")).Set("_closeSprite", t.gameObject.Child("Closed"))
                    .Set("Wp1", root.At("Wp1_" + i, 2 + i * 4, 3.5f)).Set("Wp2", root.At("Wp2_" + i, 2 + i * 4, 2));
            }).ToList();
            controller.Set("_playerSpawnPoint", root.At("SpawnPoint", -5, -2)).Set("_dragProduct", template.AddComponent<DragProduct>())
                .Set("CarBuckets", _buckets);
        });
        GameHost.Launch();
        Minigame.FinishedRound(3);
        LoadLevel(LevelId.CarTrunk);
        EngineLoop.Run(0.5f);
    }

    /// <summary>
    /// A product counts when its collider is on or it already sits in a bucket, so the faded
    /// idle-hint copy, whose collider is off, is left out.
    /// </summary>
    private static DragProduct[] Products() => Object.FindObjectsOfType<DragProduct>().Where(p => p.Collider.enabled || p.InBucket).ToArray();

    private void Drop(DragProduct product, Vector3 to)
    {
        // One frame with the button held over the product picks it up. A second frame at the
        // target moves it, and the 1 s run after release lets it settle.
        Input.SetMousePosition(_camera.WorldToScreenPoint(product.transform.position));
        Input.SetMouseButton(0, true);
        EngineLoop.Frame();
        Input.SetMousePosition(_camera.WorldToScreenPoint(to));
        EngineLoop.Frame();
        Input.SetMouseButton(0, false);
        EngineLoop.Run(1f);
    }

    [Fact]
    public void ProductsFillTheBucketsAndTheWinPopupLoadsTheTransition()
    {
        DragProduct[] products = Products();
        Assert.Equal(3, products.Length);
        // Bucket 0 takes two products and bucket 1 takes one, which matches the three products.
        Assert.Equal(new[] { 2, 1 }, _buckets.Select(b => b.FreeSlots));
        Assert.All(products, p => Assert.NotNull(p.GetComponentInChildren<Shopping.Products.BreadBasketProduct>()));

        Vector3 origin = products[0].transform.position;
        // The point (-2, 3) hits no bucket, so the product returns to where it started.
        Drop(products[0], new Vector3(-2, 3, 0));
        Assert.Equal(origin, products[0].transform.position);

        Drop(products[0], _buckets[0].transform.position);
        Drop(products[1], _buckets[0].transform.position);
        Assert.Equal(0, _buckets[0].FreeSlots);
        Assert.True(products[1].InBucket);
        Assert.Equal(_buckets[0].Wp2.position, products[1].transform.position);
        // Once bucket 0 is full its open sprite is hidden, and no popup appears while one product
        // is left.
        Assert.False(_buckets[0].transform.Find("Open").gameObject.activeSelf);
        Assert.False(Resolve<PopupManager>().IsAnyPopupsOpened);

        Drop(products[2], _buckets[1].transform.position);
        // The Win popup appears some time after the last drop, hence the extra 1.5 s.
        EngineLoop.Run(1.5f);
        Assert.True(Resolve<PopupManager>().IsAnyPopupsOpened);
        Assert.NotNull(Object.FindObjectOfType<PopupWin>());
        Assert.Equal(1, PlayerPrefs.GetInt("TransitionLevel"));

        EngineLoop.Run(1f);
        // Pressing back while the Win popup is up leads to the transition level within 3 s.
        Minigame.BackKey();
        Assert.True(EngineLoop.RunUntil(() => Resolve<LevelChanger>().CurrentLevel == LevelId.MinigameTransition, 3f));
    }

    [Fact]
    public void IdleHintFliesAFadedCopyAndADropOnAFullBucketGoesToOneWithRoom()
    {
        // After 5 s without input the hint appears as a fourth, parentless product with its
        // collider off, and 2.5 s later it is gone.
        EngineLoop.Run(5f);
        DragProduct[] all = Object.FindObjectsOfType<DragProduct>();
        Assert.Equal(4, all.Length);
        Assert.False(all.Single(p => p.transform.parent == null).Collider.enabled);
        EngineLoop.Run(2.5f);
        Assert.Equal(3, Object.FindObjectsOfType<DragProduct>().Length);

        DragProduct[] products = Products();
        // Bucket 1 has one free slot, so the first drop fills it. The second drop, over the now
        // full bucket, goes to bucket 0's Wp2 instead.
        Drop(products[0], _buckets[1].transform.position);
        Drop(products[1], _buckets[1].transform.position);
        Assert.True(products[1].InBucket);
        Assert.Equal(new[] { 1, 0 }, _buckets.Select(b => b.FreeSlots));
        Assert.Equal(_buckets[0].Wp2.position, products[1].transform.position);
    }
}
