/*
 * Sweet item: Init sets category Sweet and stores the serialized SweetProductsIDs value as the
 * integer ID before base Init.
 */
namespace Shopping.Products
{
	public class SweetBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private SweetProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.Sweet;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
