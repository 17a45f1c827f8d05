/*
 * Paper item: Init sets category Paper and stores the serialized PaperProductsIDs value as the
 * integer ID before base Init.
 */
namespace Shopping.Products
{
	public class PaperBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private PaperProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.Paper;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
