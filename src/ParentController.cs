using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Selects the parent stored in LastParentIndex and hands its two models to the transition
/// animation.
/// </summary>
public class ParentController : MonoBehaviour
{
    [SerializeField] private List<ParentModel> _parents;
    [SerializeField] private GameTransition.GameTransitionAnimation _transitionAnimator;

    /// <summary>
    /// Must run before the animation coroutines start, since they use the assigned models.
    /// </summary>
    public void ConnectModelsToAnimator()
    {
        
      int index  = PlayerPrefs.GetInt("LastParentIndex");
      _transitionAnimator._catInCar = _parents[index].CatInCar;
      _transitionAnimator._catStand = _parents[index].CatInStreet;
    }

    public int GetParentsCount()
    {
        return _parents.Count;
    }
    
    public void ShowParent()
    {
        // Every parent is hidden first so only the chosen one shows in the street.
        _parents.ForEach((parent =>
        {
            parent.CatInCar.gameObject.SetActive(false);
            parent.CatInStreet.gameObject.SetActive(false);
        }));
        _parents[PlayerPrefs.GetInt("LastParentIndex")].CatInStreet.gameObject.SetActive(true);
    }
}
