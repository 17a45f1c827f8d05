/*
 * Fills the gameplay shopping list panel by handing each product to the preview slot at the same
 * index.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using Shopping.Preview;
using Shopping.Config;
using Shopping.Categories;

namespace Shopping.ShoppingList
{
    public class GameplayShoppingListPanel : MonoBehaviour
    {
        [Inject]
        private GameplayConfig _gamePlayConfig;

        [SerializeField]
        private List<GameplayShoppingListPanelItem> _previewPoints;

        public void Init(List<ShoppingListProduct> shoppingList)
        {
            // Stops at the shorter list: five products and three slots fill only slots 0 to 2,
            // leaving products 3 and 4 unshown.
            for (var i = 0; i < shoppingList.Count && i < _previewPoints.Count; i++)
            {
                _previewPoints[i].InitWithProduct(shoppingList[i]);
            }
        }
    }
}
