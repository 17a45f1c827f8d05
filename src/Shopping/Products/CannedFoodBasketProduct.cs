/*
 * Canned food item: Init sets category CannedFood and stores the serialized CannedFoodProductsIDs
 * value as the integer ID before base Init.
 */
namespace Shopping.Products
{
	public class CannedFoodBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private CannedFoodProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.CannedFood;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
