/*
 * Sausage item: Init sets category Sausage and stores the serialized SausageProductsIDs value as
 * the integer ID before base Init.
 */
namespace Shopping.Products
{
	public class SausageBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private SausageProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.Sausage;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
