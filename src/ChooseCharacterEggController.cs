/*
 * A shelf egg. Init rebuilds the stickers saved for its egg id as children, and LoadLevel writes
 * that id to GameSettings.ChooseEggId before the base level load.
 */
using Zenject;


public class ChooseCharacterEggController : LevelChangerButton
{
    [Inject]
    private DiContainer _container;

    [Inject]
    private EasterStickerConfigHolder _stickerData;

    private EasterEggID _eggId;

    public void Init(EasterEggID eggID)
    {
        // The id is stored first, so LoadLevel still has it when the early returns below skip the
        // stickers.
        _eggId = eggID;
        var easterEggData = GameSettings.SavedEggsConfig;
        if (easterEggData.IsNullOrEmpty())
        {
            return;
        }

        var eggData = easterEggData.Find(obj => obj.EggId == eggID);
        if (eggData == null)
        {
            return;
        }

        eggData.StickerData.ForEach(data =>
        {
            // Each sticker is created through the container so it receives its injections, then
            // placed at its saved local position at unit scale.
            var sticker = _container.InstantiatePrefabForComponent<CustomEggSticker>(
                _stickerData.EasterStickerConfigs.Find(obj => obj.StickerId == data.StickerID).StickerPrefab);

            sticker.transform.SetParent(transform);
            sticker.transform.localPosition = data.Position;
            sticker.transform.localScale = UnityEngine.Vector3.one;
        });
    }

    public void SetID(EasterEggID eggId)
    {
        _eggId = eggId;
    }

    protected override void LoadLevel()
    {
        GameSettings.ChooseEggId = _eggId;
        base.LoadLevel();
    }
}
