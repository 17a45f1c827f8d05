/*
 * Builds, loads and saves the current gameplay cycle, which is a list of characters, each with a
 * completion state and its bought products. CurrentGameplayCycle loads on first read: it
 * deserializes JSON from a string preference, or generates cycle 0 when the preference still holds
 * the empty-object default. A predefined cycle is used when its number matches; otherwise one free
 * character, up to three ad characters and one in-app character are drawn from those not in the
 * current cycle. RefreshCycle only replaces the cycle in memory, and SaveCycle writes it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Shopping.ShoppingList;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

[Serializable]
public class CycleCharacterConfig
{
    [SerializeField, HideInInspector, JsonIgnore] private string _name;
    [SerializeField, JsonProperty] private CharacterID _character;
    /// <summary>
    /// Has no SerializeField, so Unity does not serialize it; it is stored through JSON only.
    /// </summary>
    [JsonProperty] private List<ShoppingListProduct> _boughtProducts;
    [SerializeField, HideInInspector, JsonProperty] private CycleCharacterConfigState _state = CycleCharacterConfigState.NotCompleted;

    public CycleCharacterConfig(CharacterID character)
    {
        _character = character;
        _state = CycleCharacterConfigState.NotCompleted;
    }
    /// <summary>
    /// Parameterless constructor for JSON deserialization; the state keeps its NotCompleted
    /// initializer.
    /// </summary>
    public CycleCharacterConfig()
    {
    }

    public CharacterID  Character => _character;
    [JsonIgnore] public CycleCharacterConfigState State
    {
        get => _state;
        set => _state = value;
    }

    [JsonIgnore] public List<ShoppingListProduct> BoughtProducts
    {
        get => _boughtProducts;
        set => _boughtProducts = value;
    }
}


public class CycleCharacterConfigHolder : ScriptableObject
{
    [Inject] private CharacterConfigHolder _characterConfigHolder;
    [SerializeField] private List<GameplayCycle> _predefinedCycles;

    /// <summary>
    /// Default stored text. Reading it back means no cycle has been saved yet.
    /// </summary>
    private const string emptyCycleSavedData = "{}";
    private SerializedPrefsString _gameplayCycleSavedData;
    private GameplayCycle _currentGameplayCycle;
    public GameplayCycle CurrentGameplayCycle
    {
        get
        {
            if(_currentGameplayCycle == null)
            {
                LoadCycle();
            }
            return _currentGameplayCycle;
        }
    }

    /// <summary>
    /// True when every character is Completed or PaidMoveOutFromStore; an empty list also counts as
    /// complete. Reading it may load the cycle first.
    /// </summary>
    public bool CurrentGameplayCycleComplete => CurrentGameplayCycle.CycleCharactersConfig.TrueForAll(obj => obj.State == CycleCharacterConfigState.Completed || obj.State == CycleCharacterConfigState.PaidMoveOutFromStore);

    private void LoadCycle()
    {
        if(_gameplayCycleSavedData == null)
        {
            // Created on first load. The key is the fixed name passed through EncryptToBase64, and
            // the default value is the empty-object text.
            _gameplayCycleSavedData = new SerializedPrefsString("Common.GameplayCycleData".EncryptToBase64(), emptyCycleSavedData);
        }

        if (_gameplayCycleSavedData.Value == emptyCycleSavedData)
        {
            // An empty round stands in while round 0 is built, so a generated one leaves no
            // customer out and does not load again.
            _currentGameplayCycle = new GameplayCycle();
            _currentGameplayCycle = GetNewCycle(0);
        }
        else
        {
            _currentGameplayCycle = JsonConvert.DeserializeObject<GameplayCycle>(_gameplayCycleSavedData.Value);
        }
    }

    public void SaveCycle()
    {
        // Needs a prior load, because loading is what creates the preference wrapper.
        _gameplayCycleSavedData.Value = JsonConvert.SerializeObject(_currentGameplayCycle);

    }

    private GameplayCycle GetNewCycle(int cycleNumber)
    {
        // A predefined cycle with the same number takes precedence and is returned as the list's
        // own instance.
        GameplayCycle cycle = _predefinedCycles.Find(obj => obj.CycleNumber == cycleNumber);

        if (cycle == null)
        {
            // Generation filters out the characters of the current cycle, so that cycle must exist
            // first.
            if (_currentGameplayCycle == null)
            {
                LoadCycle();
            }
            // One Free character that is not in the current cycle. When the current list is empty,
            // every Free character qualifies.
            CharacterConfig freeCharacter = _characterConfigHolder.CharactersConfigs.FindAll(obj3 => obj3.BaseStatus == CharacterStatus.Free).FindAll(obj => _currentGameplayCycle.CycleCharactersConfig.IsNullOrEmpty() || _currentGameplayCycle.CycleCharactersConfig.Any(obj2=>obj2.Character == obj.Character) == false ).GetRandomItem();
            // Up to three Ads characters: they are shuffled by random sort keys and then cut with
            // Take(3). With two candidates, both are taken.
            List<CharacterConfig> adsCharacter = _characterConfigHolder.CharactersConfigs.FindAll(obj3 => obj3.BaseStatus == CharacterStatus.Ads).FindAll(obj => _currentGameplayCycle.CycleCharactersConfig.IsNullOrEmpty() || _currentGameplayCycle.CycleCharactersConfig.Any(obj2 => obj2.Character == obj.Character) == false).OrderBy(obj4 => Random.Range(0f, 1f)).Take(3).ToList();
            // One InApp character, filtered the same way as the free one.
            CharacterConfig paidCharacter = _characterConfigHolder.CharactersConfigs.FindAll(obj3 => obj3.BaseStatus == CharacterStatus.InApp).FindAll(obj => _currentGameplayCycle.CycleCharactersConfig.IsNullOrEmpty() || _currentGameplayCycle.CycleCharactersConfig.Any(obj2 => obj2.Character == obj.Character) == false).GetRandomItem();

            List<CycleCharacterConfig> cycleConfig = new List<CycleCharacterConfig>();
            // The order is fixed: free, then the ads characters, then paid. For example, two ads
            // candidates give four entries.
            cycleConfig.Add(new CycleCharacterConfig(freeCharacter.Character));
            adsCharacter.ForEach(obj => cycleConfig.Add(new CycleCharacterConfig(obj.Character)));
            cycleConfig.Add(new CycleCharacterConfig(paidCharacter.Character));


            // A generated cycle is numbered 1, whatever number was requested.
            return new GameplayCycle(cycleConfig, 1);
        }

        return cycle;
    }


    public void RefreshCycle()
    {
        // The count of completed cycles is the number looked up in the predefined list.
        _currentGameplayCycle = GetNewCycle(GameSettings.CompleteGameplayCycles);
    }
}


[Serializable]
public class GameplayCycle
{
    [SerializeField, HideInInspector, JsonIgnore] private string _name;
    [SerializeField, JsonProperty] private List<CycleCharacterConfig> _cycleCharactersConfig;
    [SerializeField, JsonProperty] private int _cycleNumber;
    [SerializeField, JsonProperty] private bool _shouldUnlockSomething;

    public GameplayCycle(List<CycleCharacterConfig> cycleCharactersConfig, int cycleNumber = 1)
    {
        _cycleCharactersConfig = cycleCharactersConfig;
        _cycleNumber = cycleNumber;
    }

    public GameplayCycle()
    {
    }

    [JsonIgnore] public List<CycleCharacterConfig> CycleCharactersConfig => _cycleCharactersConfig;
    [JsonIgnore] public int CycleNumber => _cycleNumber;
    [JsonIgnore] public bool ShouldUnlockSomething
    {
        get => _shouldUnlockSomething;
        set => _shouldUnlockSomething = value;
    }
}
