/*
 * Base for basket items: subclasses set _category and _productIDValue in an overridden Init and
 * then call base Init to mark it done. Category and ProductIDValue run Init lazily if read before
 * Start. Compare reads the fields directly, so it sees default values until Init has run.
 */
using UnityEngine;
using Shopping.Categories;

namespace Shopping.Products
{
	public class BaseBasketProduct : MonoBehaviour
	{
		protected CategoryIDs _category;
		protected int _productIDValue;
		private Transform _transform;
		private bool _isInitialized;

		[SerializeField]
		private float _scaleInBasket = 1.0f;
		public CategoryIDs Category {
			get {
				if (!_isInitialized)
					Init ();
				return _category;
			}
		}

		public float ScaleInBasket {
			get {
				return _scaleInBasket;
			}
		}

		public int ProductIDValue{
			get {
				if (!_isInitialized)
					Init ();
				return _productIDValue;
			}
		}


		public Transform CatchedTransform {
			get { return _transform; }
		}

		public virtual void Init ()
		{
			_isInitialized = true;
		}

		void Start ()
		{
			Init ();
		}

		private void Awake ()
		{
			_transform = transform;
		}

		public virtual bool Compare (CategoryIDs category, int productID)
		{
			return _category == category && _productIDValue == productID;
		}
	}

}
