/*
 * Pictures item: Init sets category Pictures and stores the serialized PicturesProductsIDs value
 * as the integer ID before base Init.
 */
namespace Shopping.Products
{
	public class PicturesBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private PicturesProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.Pictures;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
