/*
 * A button that flips every listed sound group on click and shows the activated or deactivated
 * objects according to the first group's state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace SoundsFramework
{
    public class SwitchSoundGroupButton : AbstractButton
    {
        [Inject] private readonly SoundManager _soundManager;
        
        [FormerlySerializedAs("groups")] [SerializeField] 
        private List<SoundGroup> _groups = new List<SoundGroup>();
        
        [FormerlySerializedAs("activatedSprite")] [SerializeField] 
        private  List<GameObject> _activatedSprite = new List<GameObject>();
        
        [FormerlySerializedAs("deactivatedSprite")] [SerializeField] 
        private List<GameObject> _deactivatedSprite = new List<GameObject>();

        protected override void Awake()
        {
            base.Awake();
            Refresh();
        }

        protected override void ButtonAction()
        {
            // Each group flips on its own, so groups in different states stay opposite: Sfx on and
            // Music off become Sfx off and Music on, and the display then follows Sfx.
            _groups.ForEach(a => _soundManager.SwitchSoundGroupState(a));
            Refresh();
        }

        private void Refresh()
        {
            // With no groups listed the objects keep whatever active state the scene gave them.
            if (_groups.IsNullOrEmpty()) return;
            var state = _soundManager.GetSoundGroupState(_groups[0]);
            _activatedSprite.ForEach(a => a.SetActive(state));
            _deactivatedSprite.ForEach(a => a.SetActive(!state));
        }
    }
}
