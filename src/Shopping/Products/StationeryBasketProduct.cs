/*
 * Stationery item: Init sets category Stationery and stores the serialized StationeryProductsIDs
 * value as the integer ID before base Init.
 */
namespace Shopping.Products
{
	public class StationeryBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private StationeryProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.Stationery;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
