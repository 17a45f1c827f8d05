using DG.Tweening;
using UnityEngine;

namespace ChooseCharacter.Panel
{
    /// <summary>
    /// Idle pulse: four yoyo scale loops, a 1.25 s pause, then repeats.
    /// </summary>
    public class ChooseCharacterPanelItemIdleAnimation : IdleItem
    {
        [SerializeField] private Transform _tweenerObj;

        private Tweener _idleTweener;
        
        public override void StartIdleThings()
        {
            _idleTweener = _tweenerObj.DOScale(Vector3.one*1.3f, .3f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
            {
                // Cleared before rescheduling so Stop doesn't touch a finished tween.
                _idleTweener = null;
                Invoke("StartIdleThings",1.25f);
            });
        }

        public override void StopIdleThings()
        {
            if (_idleTweener != null)
            {
                // Removing the callback stops the loop rescheduling; the running tween is completed
                // at once, back at its start scale.
                _idleTweener.OnComplete(null);
                _idleTweener.Kill(true);
                _idleTweener = null;
            }
            CancelInvoke("StartIdleThings");
        }
    }
}
