/*
 * Fish item: Init sets category Fish and stores the serialized FishProductsIDs value as the
 * integer ID before base Init.
 */
namespace Shopping.Products
{
	public class FishBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private FishProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.Fish;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
