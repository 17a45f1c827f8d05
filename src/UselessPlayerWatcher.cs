/*
 * Calls the reporter's ReportUselessPlayer once the total session timer divided by 60 exceeds 30,
 * or whenever a purchase succeeds while the watcher is enabled.
 */
using Store;
using UnityEngine;
using Zenject;

public class UselessPlayerWatcher : MonoBehaviour
{
	[Inject] private AppTimeCounterService _timeCounterService;
	[Inject] private AppTimerCounterReporter _timerCounterReporter;
	
	[Inject] private readonly InAppController _inAppController;
	
	

	private void OnEnable()
	{
		_inAppController.OnPurchaseSuccesses += UselessPlayerPurchaseSuccess;
	}
	
	private void OnDisable()
    {
    	_inAppController.OnPurchaseSuccesses -= UselessPlayerPurchaseSuccess;
    }
	

	private void Update()
	{
		// Checked every frame; the reporter sends the report only once. For example,
		// 1860 / 60 = 31, which is over 30.
		if(_timeCounterService.TotalSessionTimer/60 >30)
			_timerCounterReporter.ReportUselessPlayer();
	}
	
	/// <summary>
	/// Any product triggers the report, because the product is never inspected.
	/// </summary>
	private void UselessPlayerPurchaseSuccess(InAppProduct product)
    {
    	_timerCounterReporter.ReportUselessPlayer();
    }
	
}
