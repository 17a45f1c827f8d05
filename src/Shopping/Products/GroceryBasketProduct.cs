/*
 * Grocery item: Init sets category Grocery and stores the serialized GroceryProductsIDs value as
 * the integer ID before base Init.
 */
namespace Shopping.Products
{
	public class GroceryBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private GroceryProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.Grocery;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
