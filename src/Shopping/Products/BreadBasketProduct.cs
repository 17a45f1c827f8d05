/*
 * Bread item: Init sets category Bread and stores the serialized BreadProductsIDs value as the
 * integer ID before base Init.
 */
namespace Shopping.Products
{
	public class BreadBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private BreadProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.Bread;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
