/*
 * Grows the protein from zero, then fades both egg sprites over half a second and destroys the
 * object.
 */
using DG.Tweening;
using UnityEngine;

public class CatchTheEggCrashOmhlete : MonoBehaviour
{
	[SerializeField] Transform _protein;
	[SerializeField] tk2dSprite _yellowPart;
	[SerializeField] tk2dSprite _whitePart;
	
	void Start()
	{
		_protein.DOScale(0,0.5f).From().OnComplete(() => 
		{
			_yellowPart.SetAlpha(0,0.5f);
			_whitePart.SetAlpha(0,0.5f).OnComplete(() => Destroy(gameObject) );
		});
	}
}
