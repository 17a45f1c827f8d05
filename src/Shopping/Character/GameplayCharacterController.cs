/*
 * Controls one character in two settings. On the choose-character screen it occupies a shelf,
 * shows a free, ads or in-app sign for its status, walks between shelves and switches the shelf's
 * choose button. While shopping it shows a product preview bubble and places bought products onto
 * cart pivots under AllProducts. _chooseLocked and _inMoveBetweenShelves decide when the shelf
 * button may be switched, and a lock or unlock issued mid-walk is applied when the walk completes.
 * SetupToShelf must run before MoveToNewShelf, LockChoose or UnlockChoose because they use
 * _myShelf, and Awake must have cached the transform first.
 */
using Shopping.Wallet;
using UnityEngine;
using Shopping.Products;
using System.Collections.Generic;
using System.Linq;
using ChooseCharacter.Shelf;
using Shopping.ShoppingList;
using Store;
using DG.Tweening;
using Zenject;

namespace Shopping.Character
{
	public class GameplayCharacterController : MonoBehaviour
	{
		#region Dependencies

		[Inject]
		private InAppController _inappController;

		[Inject]
		private LevelChanger _levelChanger;

		[Inject]
		private PopupManager _popupManager;

		[Inject]
		private CharacterConfigHolder _charactersConfigs;

		/// <summary>
		/// Optional injection, used by DeclineBuy for characters with Ads or InApp status.
		/// </summary>
		[InjectOptional]
		private ChooseCharacterController _chooseCharacterController;

		#endregion

		#region Components
		[SerializeField]
		private BaseCharacterController _characterAnimationController;

		[SerializeField]
		private Transform _productPreviewBubble;

		[SerializeField]
		private Transform _productPreviewWP;

		[SerializeField]
		private Transform _freeBubbleSign;

		[SerializeField]
		private Transform _adsBubbleSigh;

		[SerializeField]
		private Transform _inappBubbleSign;

		/// <summary>
		/// Holds the product last shown in the bubble, so repeats are skipped and the old preview
		/// can be deactivated.
		/// </summary>
		private ShoppingListProduct _oldProductPreview;

		[SerializeField]
		private Transform _pivotsParent;

		/// <summary>
		/// A pivot counts as empty when it has no children, and its index is stored on the product
		/// as BasketPivotNumber for RestoreBasket.
		/// </summary>
		[SerializeField]
		private List<Transform> _cartProductPivots;

		#endregion

		#region ChooseCharacter

		[Inject]
		private CharacterID _character;

		public BaseCharacterController CharacterAnimationController {
			get { return _characterAnimationController; }
		}

		public CharacterID Character {
			get { return _character; }
		}

		private Transform _catchedTransform;


		/// <summary>
		/// Shows exactly one of the three signs to match the character's status; any other status
		/// leaves the signs as they were.
		/// </summary>
		public void CalculateSigns ()
		{
			switch (_charactersConfigs.Status (_character)) {
			case CharacterStatus.Free:
				SetActive (_freeBubbleSign.gameObject, true);
				SetActive (_adsBubbleSigh.gameObject, false);
				SetActive (_inappBubbleSign.gameObject, false);
				break;

			case CharacterStatus.Ads:
				SetActive (_freeBubbleSign.gameObject, false);
				SetActive (_adsBubbleSigh.gameObject, true);
				SetActive (_inappBubbleSign.gameObject, false);
				break;

			case CharacterStatus.InApp:
				SetActive (_freeBubbleSign.gameObject, false);
				SetActive (_adsBubbleSigh.gameObject, false);
				SetActive (_inappBubbleSign.gameObject, true);
				break;
			}
		}

		public void DeactivateSigns ()
		{
			SetActive (_freeBubbleSign.gameObject, false);
			SetActive (_adsBubbleSigh.gameObject, false);
			SetActive (_inappBubbleSign.gameObject, false);
		}

		/// <summary>
		/// Depth slot on the shelf: the character sits at local -forward * layer * 3, so layer 2
		/// gives (0, 0, -6).
		/// </summary>
		private float _layer;

		public float Layer {
			get { return _layer; }
		}

		public Transform AllProducts {
			get { return _pivotsParent; }
		}

		/// <summary>
		/// The UnlockNewProduct popup clears this when it closes; other code sets it through the
		/// property.
		/// </summary>
		private bool _movementRestriction;

		public bool MovementRestriction {
			get { return _movementRestriction; }
			set { _movementRestriction = value; }
		}

		private bool _inMoveBetweenShelves;

		public bool InMoveBetweenShelves {
			get { return _inMoveBetweenShelves; }
		}

		private ChooseCharacterShelf _myShelf;

		/// <summary>
		/// Places the character without animation and marks the shelf occupied; the choose button
		/// is activated whatever _chooseLocked is.
		/// </summary>
		public void SetupToShelf (ChooseCharacterShelf shelf, float layer)
		{
			_myShelf = shelf;
			_layer = layer;
			_myShelf.Occupied = true;
			_myShelf.ActivateChooseCharacterButton (_character, this);

			_catchedTransform.SetParent (shelf.CharSetupPoint);
			_catchedTransform.localPosition = -Vector3.forward * _layer * 3.0f;
		}

		public void MoveToNewShelf (ChooseCharacterShelf shelf)
		{
			// The old shelf is released first so its button is off and another character can take
			// it.
			_myShelf.Occupied = false;
			_myShelf.DeactivateChooseCharacterButton ();

			_myShelf = shelf;
			_myShelf.Occupied = true;

			// Faces the walk direction by mirroring x scale: +1 when the new shelf is to the
			// right, otherwise -1, including when both are level.
			float direction = shelf.CharSetupPoint.position.x > _catchedTransform.position.x ? 1 : -1;
			Vector3 newScale = new Vector3 (direction, 1, 1);
			_catchedTransform.localScale = newScale;
			_adsBubbleSigh.localScale = newScale;
			_freeBubbleSign.localScale = newScale;
			_inappBubbleSign.localScale = newScale;

			HideBubble ();

			// Reparenting keeps the world position, so the tween below walks from where the
			// character stands to the depth slot on the new shelf.
			_catchedTransform.SetParent (shelf.CharSetupPoint);

			// Speed-based at 6 units per second, so the duration grows with distance.
			_catchedTransform.DOLocalMove (-Vector3.forward * _layer * 3.0f, 6.0f)
				.SetSpeedBased (true)
				.SetEase (Ease.Linear)
				.OnStart (() => {
					_inMoveBetweenShelves = true;
					_characterAnimationController.StartWalk (6.0f);
				})
				.OnComplete (() => {
					// UnlockChoose and LockChoose leave the button alone while moving, so a lock
					// or unlock issued during the walk takes effect here.
					if (!_chooseLocked) {
						_myShelf.ActivateChooseCharacterButton (_character, this);
					}
					_inMoveBetweenShelves = false;
					ShowBubble ();
					_characterAnimationController.StopWalk ();
				});
		}
			
		private void OnPopupClose (PopupId popupID)
		{
			// Only the UnlockNewProduct popup lifts the restriction.
			if (popupID == PopupId.UnlockNewProduct && _movementRestriction) {
				_movementRestriction = false;
			}
		}

		private void OnPurchaseSuccess (InAppProduct product)
		{
			// Signs are refreshed only on the choose-character level.
			if (_levelChanger.CurrentLevel == LevelId.ChooseCharacter) {
				CalculateSigns ();
			}
		}


		/// <summary>
		/// An Ads character moves to another shelf and an InApp character leaves the store; other
		/// statuses do nothing.
		/// </summary>
		public void DeclineBuy ()
		{
			if (_charactersConfigs.Status (_character) == CharacterStatus.Ads) {
				_chooseCharacterController.MoveSadCatToAnotherShelf (this);
			} else if (_charactersConfigs.Status (_character) == CharacterStatus.InApp) {
				_chooseCharacterController.MoveOutCatFromStore (this);
			}
		}

		private bool _chooseLocked;

		public void LockChoose ()
		{
			_chooseLocked = true;
			if (!_inMoveBetweenShelves) {
				_myShelf.DeactivateChooseCharacterButton ();
			}
		}

		public void UnlockChoose ()
		{
			_chooseLocked = false;
			if (!_inMoveBetweenShelves) {
				_myShelf.ActivateChooseCharacterButton (_character, this);
			}
		}

		/// <summary>
		/// Calls SetActive only when the state actually changes.
		/// </summary>
		private void SetActive (GameObject go, bool active)
		{
			if (go.activeSelf != active)
				go.SetActive (active);
		}

		#endregion

		#region PreviewBubble

		/// <summary>
		/// Ignores the same product; otherwise it deactivates the previous preview and places the
		/// new one at _productPreviewWP.
		/// </summary>
		public void UpdateProductInBubble (ShoppingListProduct newProductPreview)
		{
			if (_oldProductPreview == newProductPreview)
				return;

			if (_oldProductPreview != null)
				_oldProductPreview.BubblePreview.Deactivate ();

			newProductPreview.BubblePreview.SetupAt (_productPreviewWP, 0, Vector3.zero);

			_oldProductPreview = newProductPreview;
		}

		public void DeactivateBubble ()
		{
			_productPreviewBubble.gameObject.SetActive (false);
		}

		/// <summary>
		/// Kills any running scale tween on the bubble first so a pending show can't override the
		/// hide. With immediate, the scale becomes zero at once; otherwise it shrinks over 0.35 s.
		/// </summary>
		public void HideBubble (bool immediate = true)
		{
			if (DOTween.IsTweening (_productPreviewBubble)) {
				DOTween.Kill (_productPreviewBubble);
			}

			if (immediate)
				_productPreviewBubble.localScale = Vector3.zero;
			else
				_productPreviewBubble.DOScale (Vector3.zero, 0.35f)
					.SetEase (Ease.OutCubic);
		}

		/// <summary>
		/// Grows from the current scale to one over 0.35 s, cancelling any hide still running.
		/// </summary>
		public void ShowBubble ()
		{
			if (DOTween.IsTweening (_productPreviewBubble)) {
				DOTween.Kill (_productPreviewBubble);
			}
				
			_productPreviewBubble.DOScale (Vector3.one, 0.35f)
				.SetEase (Ease.OutCubic); 
		}

		#endregion


		#region Basket products


		/// <summary>
		/// Rebuilds the basket without animation: each Bought product goes back to its saved pivot,
		/// centred, at its basket scale with z scale 1.
		/// </summary>
		public void RestoreBasket (List<ShoppingListProduct> products)
		{
			products.ForEach (obj => {
				if (obj.Status == ProductStatus.Bought) {
					var cartPivot = _cartProductPivots [obj.BasketPivotNumber];
					obj.BasketProduct.CatchedTransform.SetParent (cartPivot);
					obj.BasketProduct.CatchedTransform.localPosition = Vector3.zero;
					obj.BasketProduct.CatchedTransform.localScale = new Vector3 (obj.BasketProduct.ScaleInBasket, obj.BasketProduct.ScaleInBasket, 1);
					obj.BasketProduct.gameObject.SetActive (true);
				}
			});	
		}

		public void AddProductToBasket (ShoppingListProduct shoppingListProduct, BaseProduct product)
		{
			// The first pivot with no children is chosen; First throws InvalidOperationException
			// when every pivot is filled.
			var firstEmptyPivot = _cartProductPivots.Where (a => a.childCount == 0).First ();
			var index = _cartProductPivots.IndexOf (firstEmptyPivot);
			// Converts the shelf product's world setup point into the pivot's local space, so the
			// flight starts where the shelf product was, with z flattened to 0.
			var pivotPosition = firstEmptyPivot.InverseTransformPoint (product.BasketProductSetupPoint);

			shoppingListProduct.BasketPivotNumber = index;
			shoppingListProduct.BasketProduct.CatchedTransform.SetParent (firstEmptyPivot);
			shoppingListProduct.BasketProduct.CatchedTransform.localPosition = new Vector3 (pivotPosition.x, pivotPosition.y, 0.0f);

			// Path runs from that start up through 3 units above the pivot and ends at the pivot
			// centre.
			Vector3[] positions = new Vector3[] {
				shoppingListProduct.BasketProduct.CatchedTransform.localPosition,
				Vector3.up * 3,
				Vector3.zero
			};

			// Scaling runs alongside the flight over 0.5 s.
			shoppingListProduct.BasketProduct.CatchedTransform.DOScale (shoppingListProduct.BasketProduct.ScaleInBasket, 0.5f);
			// Speed-based at 15 units per second along a Catmull-Rom curve with resolution 10; the
			// object is activated when the path starts.
			shoppingListProduct.BasketProduct.CatchedTransform.DOLocalPath (positions, 15.0f, PathType.CatmullRom, PathMode.Ignore, 10)
				.SetSpeedBased (true)
				.SetEase (Ease.OutQuad)
				.OnStart (() => {
					shoppingListProduct.BasketProduct.gameObject.SetActive (true);
				});
		}

		#endregion

		private void Awake ()
		{
			// SetupToShelf and MoveToNewShelf use this cached transform.
			_catchedTransform = transform;
		}

		private void OnEnable ()
		{
			// The subscriptions are paired with the removals in OnDisable.
			_popupManager.OnPopupClose += OnPopupClose;
			_inappController.OnPurchaseSuccesses += OnPurchaseSuccess;
		}

		private void OnDisable ()
		{
			_popupManager.OnPopupClose -= OnPopupClose;
			_inappController.OnPurchaseSuccesses -= OnPurchaseSuccess;
		}
	}
}
