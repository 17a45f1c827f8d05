/*
 * Checkout wallet that slides into view, pulses its banknotes and sends one note to the cash
 * register per press. Activate moves the wallet in and enables its collider when the move ends,
 * while Start keeps the collider off before that. Each press removes the first note from the list
 * and flies it to the register. When the list is empty after that removal, the last note's arrival
 * ends shopping at the cash desk and makes the cashier stand happy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Zenject;
using Shopping.CashDesk;

namespace Shopping.Wallet
{
    public class ShoppingWallet : AbstractButton
    {
        [Inject]
        private CashDescController _cashDesk;
        [Inject]
        private ShoppingGameplayController _shoppingController;
        [Inject(Id = "CashRegisterWP")]
        private Transform _cashRegisterWP;
        [Inject(Id = "cashier")]
        private BaseCharacterController _cashier;

        [SerializeField]
        private List<ShoppingWalletPaper> _papers;
        [SerializeField]
        private string showSound = "s_showWallet1";
        [SerializeField]
        private string clickMoney = "s_clickMoney1";

        public void Activate()
        {
            SoundManager.PlaySfx(showSound);
            transform.DOLocalMove(new Vector3(0, 0, -3), 0.5f).SetEase(Ease.OutCubic).OnComplete(() => { Collider.enabled = true; });
            // Delays of 0, 0.3 and 0.6 seconds stagger the three notes' pulses; the list needs at
            // least three entries here.
            _papers[0].transform.DOScale(1.1f, 0.5f).SetDelay(0f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo);
            _papers[1].transform.DOScale(1.1f, 0.5f).SetDelay(0.3f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo);
            _papers[2].transform.DOScale(1.1f, 0.5f).SetDelay(0.6f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo);
        }

        void CompletePurrchase()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        protected override void ButtonPressed()
        {
            SendMoneyToCashier();
        }

        void SendMoneyToCashier()
        {         
            // Presses after the last note do nothing.
            if (_papers.IsNullOrEmpty())
                return;

            var paper = _papers.First();
            // Removing before SpendPaper lets it see whether this was the last note; with three
            // notes, the third press leaves the list empty and triggers EndShopping.
            _papers.RemoveAt(0);
            SpendPaper(paper);
        }

        protected override void Action()
        {
            // Action only forwards to ButtonAction; sending notes happens in ButtonPressed.
            ButtonAction();
        }

        void SpendPaper(ShoppingWalletPaper paper)
        {
            SoundManager.PlaySfx(clickMoney);
            // Kills the looping pulse so it does not fight the scale-to-zero tween.
            paper.transform.DOKill();

            if (_papers.IsNullOrEmpty())
            {
                paper.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutCubic);
                // The note keeps its own z while moving to the register's x and y.
                paper.transform.DOMove(new Vector3(_cashRegisterWP.position.x, _cashRegisterWP.position.y, paper.transform.position.z), 0.5f).SetEase(Ease.OutCubic).OnComplete(() => 
                {
                    _cashDesk.EndShopping();

                    _cashier.StandHappy(true);
                });
            }
            else
            {
                paper.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutCubic);
                paper.transform.DOMove(new Vector3(_cashRegisterWP.position.x, _cashRegisterWP.position.y, paper.transform.position.z), 0.5f).SetEase(Ease.OutCubic);
            }
        }

        void Start()
        {
            // Off until Activate's slide finishes, so early presses send nothing.
            Collider.enabled = false;
        }
    }
}
