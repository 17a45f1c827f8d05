/*
 * Tea item: Init sets category Tea and stores the serialized TeaProductsIDs value as the integer
 * ID before base Init.
 */
namespace Shopping.Products
{
	public class TeaBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private TeaProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.Tea;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
