/*
 * Runs the checkout animation at the cash desk as DOTween sequences. When the character arrives,
 * PlayerMoveToCashDeskComplete detaches the character's product group (AllProducts) from its
 * parent. It then lifts the group onto the conveyor start point and slides it to the conveyor end
 * while sounds play, and activates the wallet when that sequence finishes. EndShopping walks the
 * character to its end point, puts the products back into their saved parent and local position,
 * and reports PaymentComplete to the gameplay controller. The saved parent and position are
 * captured by the first sequence, so EndShopping relies on that sequence having started.
 */
using DG.Tweening;
using UnityEngine;
using Shopping.Wallet;
using Shopping.Products;
using System.Linq;
using Shopping.Character;
using Zenject;

namespace Shopping.CashDesk
{
	public class CashDescController : MonoBehaviour
	{
		[Inject]
		private ShoppingGameplayController _gameController;

		[Inject]
		private ShoppingWallet _wallet;

		[Inject]
		private GameplayCharacterController _character;

		[Inject]
		private SoundManager _soundManager;

		#region Params

		[Header("Base settings")]
		[SerializeField]
		private Transform _cameraSetupPivot;

		/// <summary>
		/// These hold the parent and local position of AllProducts, recorded when checkout detaches
		/// the group; EndShopping uses them to return the products to the basket.
		/// </summary>
		private Transform basketParent;
		private Vector3 localPositionInBaket;

		public Transform CameraSetupPivot {
			get { return _cameraSetupPivot; }
		}

		[Space (20)]
		[SerializeField]
		private Transform _characterSetupPivot;

		public Transform CharacterSetupPivot {
			get { return _characterSetupPivot; }
		}


		[Space (10)]
		[Header("Animation params")]
		[SerializeField]
		private Transform _productsOnCashDeskStartPoint;

		[SerializeField]
		private Transform _productsOnCashDeskEndPoint;

		[SerializeField]
		private Transform _characterCashDeskEndPoint;

		[Header("Sounds")]
		[SerializeField]
		private string conveerSound="s_conveer1";

		[SerializeField]
		private string bipSound="s_kassaBip1";
		#endregion

		/// <summary>
		/// Moves the desk to a world point and only then activates it.
		/// </summary>
		public void SetupAt (Vector3 point)
		{
			transform.position = point;
			gameObject.SetActive (true);
		}

		public void PlayerMoveToCashDeskComplete ()
		{
			Debug.Log ("start cash desk");
			MoveProductsInCashDesk ();
		}

		private void MoveProductsInCashDesk ()
		{
			var sequence = DOTween.Sequence ();

			// A one-second pause before the products leave the basket.
			sequence.AppendInterval (1.0f);
			// First leg: rise to 1 unit left of and 2 units above the conveyor start point; only x
			// and y change, and the group keeps its current z.
			sequence.Append ( 
				_character.AllProducts.DOMove (
					new Vector3 (_productsOnCashDeskStartPoint.position.x - 1.0f,
						_productsOnCashDeskStartPoint.position.y + 2.0f,
						_character.AllProducts.position.z), 
					0.5f)
					.OnStart (() => {
					// The capture happens when the tween starts, not when the sequence is built.
					// Detaching afterwards keeps the products from following the character while
					// they are on the conveyor.
					basketParent = _character.AllProducts.parent;
					localPositionInBaket = _character.AllProducts.localPosition;
					_character.AllProducts.SetParent(null);
				}).
				SetEase(Ease.OutQuad)
			);

			// Second leg drops onto the start point; the OutQuad rise followed by the InQuad fall
			// makes one lift-and-drop arc.
			sequence.Append ( 
				_character.AllProducts.DOMove (
					new Vector3 (_productsOnCashDeskStartPoint.position.x,
						_productsOnCashDeskStartPoint.position.y,
						_character.AllProducts.position.z), 
					0.5f)
				.SetEase(Ease.InQuad)
			);


			// move to end paunkt of conveer
			sequence.AppendInterval (0.5f);
			// A linear one-second slide to the conveyor end, and both sounds start as this leg
			// begins.
			sequence.Append (
				_character.AllProducts.DOMove (new Vector3 (
					_productsOnCashDeskEndPoint.position.x,
					_productsOnCashDeskEndPoint.position.y,
					_character.AllProducts.position.z), 1.0f)
				.OnStart(()=>{
					_soundManager.PlaySfx(conveerSound);
					_soundManager.PlaySfx(bipSound);
				})
				.SetEase (Ease.Linear) 
			);
		
			// The wallet activates only once the products reach the conveyor end.
			sequence.OnComplete (() => _wallet.Activate ());
			sequence.Play ();
		}


		public void EndShopping ()
		{
			var sequence = DOTween.Sequence ();
			// SetSpeedBased turns 2.0 into a speed in units per second, so the walk takes longer
			// the farther the end point is.
			sequence.Append (
				_character.transform.DOMoveX (_characterCashDeskEndPoint.position.x, 2.0f)
				.SetSpeedBased (true)
				.SetEase (Ease.Linear) 
				.OnStart (() => {
					_character.CharacterAnimationController.StartWalk (5.0f); 
				})
				.OnComplete (() => {
					_character.CharacterAnimationController.StopWalk (); 
				})
			);

			sequence.AppendInterval (0.5f);


			// SetParent keeps the world position by default, so the products don't jump when
			// reattached; this leg still moves them in world space, 2 units above the end point.
			sequence.Append (
				_character.AllProducts.DOMove (
					new Vector3 (_productsOnCashDeskEndPoint.position.x,
						_productsOnCashDeskEndPoint.position.y + 2.0f, //so that the basket does not pass through the product
						_character.AllProducts.position.z), 
					0.5f)
					.OnStart (() => {
						_character.AllProducts.SetParent (basketParent);
					})
					.SetEase(Ease.OutQuad)
			);
			// This returns the group to the exact local offset it had in the basket before
			// checkout.
			sequence.Append (
				_character.AllProducts.DOLocalMove (localPositionInBaket, 0.5f)
				.SetEase(Ease.OutQuad)
			);

			// OnComplete applies to the whole sequence, so PaymentComplete fires after the
			// trailing 1.8 s interval appended below.
			sequence.OnComplete (_gameController.PaymentComplete);
			sequence.AppendInterval (1.8f);
			sequence.Play ();
		}
	}
}
