/*
 * Collects caught eggs into the basket and tracks progress toward the win. An arriving egg is
 * reparented to a pivot and tweened onto it. When the move ends, the count rises and the bar and
 * remaining-eggs text refresh. The game then ends at 10 eggs, or a random voice line plays.
 * EggCatchInProgress is true during the move, and the character checks it before turning.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class CatchTheEggsBasketController : MonoBehaviour
{
	private const int _countEggsCatchedToWin = 10;
	
	[Inject] CatchTheEggsCharacterController _characterController;
	[Inject(Id = "ProgressBar")] tk2dUIProgressBar _progressBar;
	[Inject(Id = "ProgressBarCounter")] TMPro.TextMeshPro _progressBarText;
	[Inject] CatchTheEggsSceneController _sceneController;
	
	[SerializeField] private List<Transform> _eggsPivots;

	private int _eggsCatchedCount = 0;

	[Inject] SoundManager _soundManager;
	private static readonly List<string> _eggCatchedDictorVoice = new List<string>
	{
		"v_d_catchTheEggs_EggCatched_1",
		"v_d_catchTheEggs_EggCatched_2",
		"v_d_catchTheEggs_EggCatched_3",
		"v_d_catchTheEggs_EggCatched_4"
	};

	public bool EggCatchInProgress { get; private set; }

	void Start()
	{
		UpdateProgressBar();
	}

	public void AddNewEgg(CatchTheEggsEggController egg)
	{
		_characterController.Happy();
		
		Transform chosenParent;

		// Empty pivots fill first, in list order; once every pivot holds an egg, a random one is
		// reused.
		if (_eggsPivots.Any(obj => obj.childCount == 0))
		{
			chosenParent = _eggsPivots.First(obj => obj.childCount == 0);
		}
		else
		{
			chosenParent = _eggsPivots.GetRandomItem();
		}

		egg.transform.SetParent(chosenParent);

		// The turn ends as the egg lands: its distance to the pivot at the move's 8 units per second.
		var duration = egg.transform.localPosition.magnitude / 8f;
		
		egg.transform.DOLocalRotate(Vector3.zero, duration).SetEase(Ease.InOutSine);
		egg.transform.DOLocalMove(Vector3.zero, 8).SetSpeedBased().OnStart(() => EggCatchInProgress = true).SetEase(Ease.InOutSine).OnComplete(() =>
		{
			_eggsCatchedCount++;
			
			// The clamp stops the count at 10, so the bar never passes 1 and the remaining text
			// never goes below 0.
			_eggsCatchedCount = Mathf.Clamp(_eggsCatchedCount, 0, _countEggsCatchedToWin);

			UpdateProgressBar();
			
			if (_eggsCatchedCount >= _countEggsCatchedToWin)
			{
				_sceneController.EndGame();
			}
			else
			{
				_soundManager.PlayVoice(_eggCatchedDictorVoice.GetRandomItem());
			}
			
			EggCatchInProgress = false;
		});
	}

	private void UpdateProgressBar()
	{
		// Example: 3 eggs caught gives 7 left and a bar value of 3 / 10 = 0.3.
		var leftEggs = _countEggsCatchedToWin - _eggsCatchedCount;
		var progressValue = (float)_eggsCatchedCount / _countEggsCatchedToWin;

		_progressBar.Value = progressValue;
		_progressBarText.text = leftEggs.ToString();
	}
}
