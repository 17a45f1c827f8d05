/*
 * Toy item: Init sets category Toy and stores the serialized ToyProductsIDs value as the integer
 * ID before base Init.
 */
namespace Shopping.Products
{
	public class ToyBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private ToyProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.Toy;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
