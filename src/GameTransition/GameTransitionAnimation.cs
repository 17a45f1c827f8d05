using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace GameTransition
{
    /// <summary>
    /// Plays the car leaving with the ticket, and the end-of-cycle return with the snow figure.
    /// </summary>
    public class GameTransitionAnimation : MonoBehaviour
    {
        [Zenject.Inject]
        private readonly SoundManager _soundManager;
        
        [Zenject.Inject]
        private PopupManager _popupManager;

        [Zenject.Inject]
        private LevelChanger _levelChanger;
        
        #region Trunk
        [Header("After Trunk")]
        [SerializeField] private Animator _carAnimator;
        [SerializeField] private Transform _car;
        [SerializeField] private Transform _carTrunk;
        [SerializeField] private Transform _ticket;
        [SerializeField] private tk2dSprite _dummy;
        
        public BaseCharacterController _catStand;
        public BaseCharacterController _catInCar;

        #endregion
        
        #region SnowFigures 
        [Header("After SnowFigures")]
        [SerializeField] private GameObject _snowShovels;
        [SerializeField] private BaseCharacterController _artCat;
        [SerializeField] private List<Transform> _figures;
        [SerializeField] private tk2dCamera _camera;
        [SerializeField] private ParticleSystem _figureEffectPrefab;
        
        /// <summary>
        /// Assigned by TransitionController before ShowEndCycle runs, because EndCycle uses it.
        /// </summary>
        public BaseCharacterController _currentChar;
        
        #endregion
        
        public void ShowCarAway()
        {
            StartCoroutine(CarAway());
        }

        IEnumerator CarAway()
        {
            yield return new WaitForSeconds(2);
            _catStand.StandHappy(true);
            // -60 degrees added locally closes the trunk from its open pose.
            _carTrunk.DORotate(Vector3.forward * (-60), .5f, RotateMode.LocalAxisAdd).SetEase(Ease.InBack);
            _soundManager.PlaySfx("s_carTrunkClose");
            yield return new WaitForSeconds(1);
            _catStand.transform.DOScale(Vector3.zero, .2f);
            yield return new WaitForSeconds(.3f);
            _catInCar.gameObject.SetActive(true);
            _catInCar.transform.DOScale(new Vector3(-.85f, .85f, 1f), .2f);
            yield return new WaitForSeconds(.5f);
            _carAnimator.SetBool("move", true);
            _soundManager.PlaySfx("s_car");
            // The car drives 16 units left in 5 seconds; EndCycle starts it at that same offset.
            _car.DOLocalMoveX(_car.localPosition.x - 16, 5f, false).SetEase(Ease.Linear);
            yield return new WaitForSeconds(.5f);
            _dummy.gameObject.SetActive(true);
            _dummy.SetAlpha(.75f, .25f);
            _soundManager.PlaySfx("s_magic");

            // A zero-length move snaps the ticket onto the car, and the callback then flies it to
            // the centre at z -199.
            _ticket.DOMove(new Vector3(_car.position.x, _car.position.y, -199), 0)
                .OnComplete((() =>
                {
                    _ticket.DOMoveZ(-199, 1f);
                    _ticket.DOMove(new Vector3(0, 1.25f, -199), 1f);
                    _ticket.DOScale(Vector3.one, 1f);
                }));

            yield return new WaitForSeconds(1);
            _soundManager.PlayVoice("v_ticket");
            // The hint repeats every 8 seconds after 5, until StopTicketTutorial cancels it.
            InvokeRepeating(nameof(TicketTutorial), 5, 8);
        }

        public void DropDummy()
        {
            _dummy.SetAlpha(0, .25f).OnComplete((() => { _dummy.gameObject.SetActive(false); }));
        }

        public void StopTicketTutorial()
        {
            CancelInvoke(nameof(TicketTutorial));
        }

        void TicketTutorial()
        {
            // Stays silent while a popup is open, but the repeat keeps going.
            if (_popupManager.IsAnyPopupsOpened) return;
            _soundManager.PlayVoice("v_t_ticket");
        }

        public void ShowEndCycle()
        {
          StartCoroutine(EndCycle());  
        }

        /// <summary>
        /// The scene is set to the car's after-departure pose: 16 units left, flipped, trunk at -66
        /// degrees, parent in the car.
        /// </summary>
        IEnumerator EndCycle()
        {
            _car.localPosition = new Vector3(_car.localPosition.x - 16, _car.localPosition.y, _car.localPosition.z);
            _car.localScale = new Vector3(-1, 1, 1);
            _carTrunk.localEulerAngles = new Vector3(0, 0, -66);

            _catStand.gameObject.SetActive(false);
            _catInCar.gameObject.SetActive(true);
            _catInCar.transform.localScale = new Vector3(-.85f, .85f, 1f);

            _snowShovels.SetActive(false);
            yield return new WaitForSeconds(.5f);
            
            _artCat.StandHappy(true);
            _currentChar.StandHappy(true);
            // CreatedFigureIndex picks the figure; it must lie within the figures list.
            _figures[PlayerPrefs.GetInt("CreatedFigureIndex")].DOScale(Vector3.one, 1.2f).SetEase(Ease.OutBack);
            _figureEffectPrefab.Play();
            _soundManager.PlaySfx("s_magic");
            _carAnimator.SetBool("move", true);
            // The car drives 16 units back to its start in 5 seconds; the two 2.5 second waits
            // match that drive.
            _car.DOLocalMoveX(_car.localPosition.x + 16, 5f, false).SetEase(Ease.Linear);
            yield return new WaitForSeconds(2.5f);
            _soundManager.PlaySfx("s_car");


            yield return new WaitForSeconds(2.5f);
            _carAnimator.SetBool("move", false);
            yield return new WaitForSeconds(.5f);

            _catInCar.transform.DOScale(Vector3.zero, .2f);
            yield return new WaitForSeconds(.3f);
            _catStand.gameObject.SetActive(true);
            _catStand.transform.DOScale(Vector3.one, .2f);
            yield return new WaitForSeconds(1f);
            DOTween.To((() => _camera.ZoomFactor),
                    (newValue => { _camera.ZoomFactor = newValue; }), 2, 2)
                .SetEase(Ease.OutCubic);
            yield return new WaitForSeconds(2.5f);

            // Marks the cycle finished before the next level loads.
            PlayerPrefs.SetInt("IsNotCompleteSomeCycle", 0);
            _levelChanger.StartLoadLevel(LevelId.ChooseCharacter);
        }
    }
}
