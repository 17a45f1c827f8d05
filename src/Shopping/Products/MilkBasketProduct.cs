/*
 * Milk item: Init sets category Milk and stores the serialized MilkProductsIDs value as the
 * integer ID before base Init.
 */
namespace Shopping.Products
{
	public class MilkBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private MilkProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.Milk;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
