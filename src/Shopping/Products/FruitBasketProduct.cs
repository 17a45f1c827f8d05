/*
 * Fruit item: Init sets category Fruit and stores the serialized FruitProductsIDs value as the
 * integer ID before base Init.
 */
namespace Shopping.Products
{
	public class FruitBasketProduct : BaseBasketProduct
	{
		[UnityEngine.HeaderAttribute ("Product parameters")]
		[UnityEngine.SerializeField]
		private FruitProductsIDs _productID;
		public override void Init ()
		{
			_category = Shopping.Categories.CategoryIDs.Fruit;
			_productIDValue = (int)_productID;
			base.Init ();
		}
	}
}
