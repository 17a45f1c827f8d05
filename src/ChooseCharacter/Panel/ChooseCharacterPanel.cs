/*
 * Fills a row of panel items from the cycle config and the characters on the scene, pairing config
 * entry i with item i up to the shorter of the two lists. Lock turns off every item's collider,
 * and Unlock and ReinitAllPanel redraw each item from the data it last received.
 */
using System.Collections.Generic;
using Shopping.Character;
using UnityEngine;

namespace ChooseCharacter.Panel
{
    public class ChooseCharacterPanel : MonoBehaviour
    {
        [SerializeField] private List<ChooseCharacterPanelItem> _items;

        public void Init(List<CycleCharacterConfig> cycleConfig, List<GameplayCharacterController> charactersOnScene)
        {
            // The first entry that is NotCompleted or ExitWithoutFinish becomes current; when no
            // entry matches, FindIndex gives -1 and no item is marked current.
            int currentIndex = cycleConfig.FindIndex(obj =>
                                                    obj.State == CycleCharacterConfigState.NotCompleted ||
                                                    obj.State == CycleCharacterConfigState.ExitWithoutFinish);
            for (int i = 0; i < cycleConfig.Count && i < _items.Count; i++)
            {
                _items[i].Init(cycleConfig[i], i == currentIndex,
                    charactersOnScene.Find(obj => obj.Character == cycleConfig[i].Character));
            }
        }

        public void ReinitAllPanel()
        {
            _items.ForEach(obj => obj.Reinit());
        }

        public void Lock()
        {
            _items.ForEach(obj => obj.SetColliderState(false));
        }

        public void Unlock()
        {
            // Each item takes back the click state its character's state allows.
            _items.ForEach(obj => obj.Reinit());
        }
    }
}
