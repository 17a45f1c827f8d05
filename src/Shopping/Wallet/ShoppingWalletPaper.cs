/*
 * Banknote in the wallet that exposes its tk2d sprite; ShoppingWallet tweens its transform.
 */
using UnityEngine;

namespace Shopping.Wallet
{
    public class ShoppingWalletPaper : MonoBehaviour
    {
        [SerializeField]
        private tk2dSprite _paperSprite;

        public tk2dSprite PaperSprite
        {
            get
            {
                return _paperSprite;
            }
        }
    }
}
