/*
 * Builds, restores and saves the custom tree scene. On Awake it spawns toys from config prefabs
 * through Zenject. Without a save, every config toy goes to its cupboard slot. With a save under
 * CustomTreeToys, each saved toy returns to the tree or the cupboard, and tree toys start swaying
 * again. Without a cupboard, only saved tree toys are spawned, with editing disabled. SaveTree
 * writes each spawned toy's id, local position and tree flag as JSON to PlayerPrefs. Owning
 * Shelves or FullVersion hides the lock panel at once, and a purchase fades it out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class CustomTreeController : MonoBehaviour
{
	[Inject]
	private Store.InAppController _inappController;
	[Inject]
	private Store.InAppDictionary _inappDictionary;
	[Inject] private DiContainer _container;
[SerializeField]
	private GameObject lockedPanel;
	[SerializeField] private List<tk2dBaseSprite> spriteHideByBuying;
	[SerializeField]
	private TMPro.TextMeshPro uTxt;
	
	const string SavingKey = "CustomTreeToys";
    /// <summary>
    /// Every toy spawned here. SaveTree writes exactly these, in this order.
    /// </summary>
    List<AbstractCustomTreeItem> items = new List<AbstractCustomTreeItem>();

    [SerializeField]
    private TreeToysList config;
    [SerializeField]
    private CustomCupBoard cupBoard;
    [SerializeField] private CustomTree tree;

    /// <summary>
    /// Holds the last loaded list. SaveTree replaces its contents before writing.
    /// </summary>
    private savebleList SavingList = new savebleList();

    [SerializeField] private bool editing = true;

    /// <summary>
    /// One saved toy. id indexes config.toys, homePosition is the local position under its parent
    /// at save time, and onTree chooses that parent on load.
    /// </summary>
    [Serializable]
    private struct toy
    {
        public int id;
        public Vector3 homePosition;
        public bool onTree;
    }

    /// <summary>
    /// JsonUtility serializes objects with fields, not a bare list, so the list is wrapped in a
    /// struct.
    /// </summary>
    [Serializable]
    private struct savebleList
    {
        public List<toy> list;

    }

    // Use this for initialization
    void Awake()
    {
        // No cupboard means view-only mode. CreateStandart then spawns nothing, and CreateFromLoad
        // keeps only tree toys.
        if (cupBoard == null)
        {
            editing = false;
        }
        if (PlayerPrefs.HasKey(SavingKey))
        {
            CreateFromLoad();
        }
        else
        {
            CreateStandart();
        }
    }

    void OnEnable()
    {
	    // The handler is attached only while the controller is enabled. OnDisable removes it, so a
	    // purchase does not reach a disabled controller.
	    _inappController.OnPurchaseSuccesses += HideFromInApp;
    }

    void OnDisable()
    {
	    _inappController.OnPurchaseSuccesses -= HideFromInApp;
    }

    private void CreateStandart()
    {
        if (!editing)
        {
            return;
        }

        // Owning either product hides the lock at once, without the fade.
        if (_inappDictionary.GetObject<Store.NonConcumableProductData>(Store.InAppProduct.Shelves).IsPurchased.Value
            || _inappDictionary.GetObject<Store.NonConcumableProductData>(Store.InAppProduct.FullVersion).IsPurchased.Value)
        {
	        HideLock(true);
        }

        foreach (var toy in config.toys)
        {
	        var item = _container.InstantiatePrefabForComponent<AbstractCustomTreeItem>(toy);
	        // Toy n starts at the local position of cupboard slot homeWps[n].
	        item.SetToy(false, cupBoard.homeWps[item.ID].localPosition, cupBoard.transform);
	        items.Add(item);
        }
        
    }


    private void CreateFromLoad()
    {
	    
	    if (editing)
	    {
		    if (_inappDictionary.GetObject<Store.NonConcumableProductData>(Store.InAppProduct.Shelves).IsPurchased.Value
		        || _inappDictionary.GetObject<Store.NonConcumableProductData>(Store.InAppProduct.FullVersion).IsPurchased.Value)
		    {
			    HideLock(true);
		    }
		    var json = PlayerPrefs.GetString(SavingKey);
		    // Each saved id must be a valid index into config.toys.
		    SavingList = JsonUtility.FromJson<savebleList>(json);
		    foreach (var toy in SavingList.list)
		    {
			    var item = _container.InstantiatePrefabForComponent<AbstractCustomTreeItem>(config.toys[toy.id]);
			    // The saved flag chooses both the parent and the look the item restores.
			    item.SetToy(toy.onTree, toy.homePosition, toy.onTree ? tree.transform : cupBoard.transform);
			    if (item.OnTree)
			    {
				    StartToyAnimation(item.transform, item);
			    }
			    items.Add(item);
		    }
	    }
	    else
	    {

		    var json = PlayerPrefs.GetString(SavingKey);
		    SavingList = JsonUtility.FromJson<savebleList>(json);
		    foreach (var toy in SavingList.list)
		    {
			    // Cupboard toys are skipped here, so items and any later SaveTree hold only tree
			    // toys.
			    if (toy.onTree)
			    {
				    var item = _container.InstantiatePrefabForComponent<AbstractCustomTreeItem>(config.toys[toy.id]);
				    item.SetToy(toy.onTree, toy.homePosition, tree.transform);
				    item.DisableEditing();
				    if (item.OnTree)
				    {
					    StartToyAnimation(item.transform, item);
				    }
				    items.Add(item);
			    }
		    }
	    }
	   
    }

	/// <summary>
	/// Gives restored tree toys the same sway as CustomTree's default case. Garland IDs 14, 7, 12
	/// and 4 keep their saved pose.
	/// </summary>
	private void StartToyAnimation(Transform toyTransform, AbstractCustomTreeItem item)
    {
	    switch (item.ID)
	    {
		    case 14 :
			    break;
		    case 7:
			    break;
		    case 12:
			    break;
		    case 4:
			    break;

		    default:
			    var Amplituda =UnityEngine.Random.Range(6f, 2f)*Mathf.Sign(UnityEngine.Random.Range(-1, 2));

			    toyTransform.DOLocalRotate(new Vector3(0,0,Amplituda),1f).OnComplete(()=>
			    {
				    toyTransform.DOLocalRotate(new Vector3(0,0,Amplituda)*-2f, UnityEngine.Random.Range(2f,2.5f), RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
			    });
			    break;
	    }
	   
    }

    public void SaveTree()
    {
        SavingList.list=new List<toy>();
        foreach (var item in items)
        {
            toy savedToy = new toy();
            savedToy.id = item.ID;
            // A local position, so on load SetToy puts the toy back at the same spot under the
            // tree or the cupboard.
            savedToy.homePosition = item.transform.localPosition;
            savedToy.onTree = item.OnTree;
            SavingList.list.Add(savedToy);
        }
        var json=JsonUtility.ToJson(SavingList);
        PlayerPrefs.SetString(SavingKey, json);
    }
    /// <summary>
    /// Any successful purchase fades the lock, whichever product a is.
    /// </summary>
    private void HideFromInApp(Store.InAppProduct a)
    {
        HideLock();
    }

    /// <summary>
    /// With onLoad the panel is simply switched off. Otherwise the text and sprites fade to alpha 0
    /// over one second, and DisableLockPanel switches the panel off after that second.
    /// </summary>
    private void HideLock(bool onLoad = false)
    {
	    if (onLoad)
	    {
		    if (lockedPanel != null)
		    {
			    lockedPanel.SetActive(false);
		    }

		    return;
	    }
	    
	    DOTween.ToAlpha(() => uTxt.color, x => uTxt.color = x, 0, 1);
	    spriteHideByBuying.ForEach(a=>DOTween.ToAlpha(()=>a.color, x => a.color = x, 0,1));
        StartCoroutine(DisableLockPanel());
    }

    IEnumerator DisableLockPanel()
    {
        yield return new WaitForSeconds(1f);
        if (lockedPanel != null)
        {
	        lockedPanel.SetActive(false);
        }
    }
}
