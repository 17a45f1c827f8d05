/*
 * A falling egg in the catch-the-eggs game. When it enters a collider that carries the basket
 * controller, it stops its own tweens and hands itself to the basket. Crush spawns tinted
 * particles and an optional random effect, plays a sound and a voice line, saddens the character
 * and destroys the egg. Init records the egg id and rebuilds any stickers saved for that id in
 * GameSettings.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class CatchTheEggsEggController : MonoBehaviour
{
    [SerializeField] ParticleSystem _crushParticles;
    [SerializeField] List<Transform> _crushEffects;

    [Inject] CatchTheEggsCharacterController _characterController;
    [Inject] SoundManager _soundManager;
    [Inject] DiContainer _diContainer;
    [Inject] EasterStickerConfigHolder _stickerData;

    private static readonly List<string> _eggCrushDictorVoices = new List<string>
    {
	    "v_d_catchTheEggs_EggFailCatch_1",
	    "v_d_catchTheEggs_EggFailCatch_2"
    };

    private EasterEggID _eggId;


    void OnTriggerEnter(Collider other)
    {
	    if (other.GetComponent<CatchTheEggsBasketController>() == null)
		    return;

	    // Any running tween on the egg is killed so it does not fight the basket's move and rotate
	    // tweens.
	    if (DOTween.IsTweening(transform))
		    transform.DOKill();

        other.GetComponent<CatchTheEggsBasketController>().AddNewEgg(this);
    }

    public void Crush()
    {
	    var particle = Instantiate(_crushParticles);
	    particle.transform.position = transform.position;

	    var particleMain = particle.main;

	    // Both gradient ends are _color, so every particle starts in the one serialized color,
	    // black unless set in the Inspector.
	    particleMain.startColor = new ParticleSystem.MinMaxGradient(_color, _color);

	    if (_crushEffects.IsNullOrEmpty() == false)
	    {
		    var spawnedEffect = _diContainer.InstantiatePrefab(_crushEffects.GetRandomItem());
		    spawnedEffect.transform.position = transform.position;
	    }

	    _soundManager.PlaySfx("s_EggsBroken");
	    _soundManager.PlayVoice(_eggCrushDictorVoices.GetRandomItem());

	    _characterController.Sad();
	    Destroy(gameObject);
    }

    public void Init(EasterEggID eggID)
    {
	    _eggId = eggID;

	    var savedConfig = GameSettings.SavedEggsConfig;

	    if (savedConfig.IsNullOrEmpty())
		    return;

	    // Only the first saved entry with this id is restored; with no match the egg keeps no
	    // stickers.
	    var currentEgg = savedConfig.Find(obj => obj.EggId == eggID);

	    if (currentEgg == null)
		    return;

	    Debug.Log($"Restore egg: {_eggId}");
	    Debug.Log(currentEgg.StickerData.Count);

	    currentEgg.StickerData.ForEach(data =>
	    {
		    var currentSticker = _diContainer.InstantiatePrefabForComponent<CustomEggSticker>(_stickerData.EasterStickerConfigs.Find(obj => obj.StickerId == data.StickerID).StickerPrefab);
            currentSticker.transform.SetParent(transform);
            currentSticker.transform.localPosition = data.Position;
            currentSticker.transform.localScale = Vector3.one;
	    });
    }

    [SerializeField]
    Color _color = Color.black;

}
