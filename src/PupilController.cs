/*
 * Controls one pupil sprite. It shows or hides the sprite at once for blinking, and moves its
 * local position over 0.5 s toward marker transforms for each mood; the base look goes to the
 * local origin.
 */
using DG.Tweening;
using UnityEngine;

public class PupilController : MonoBehaviour
{
    [SerializeField] private tk2dSprite pupilSprite;
    private Transform pupil;

    [SerializeField, Header("Eyes positions")]
    private Transform lookSad;
    [SerializeField]
    private Transform lookHappy;
    [SerializeField]
    private Transform lookForward;

    /// <summary>
    /// pupil is assigned only here, so Move must not run before Start.
    /// </summary>
    private void Start()
    {
        pupil = pupilSprite.transform;
    }

    public void CloseEyes()
    {
        pupilSprite.SetAlpha(0,0);
    }
    
    public void OpenEyes()
    {
        pupilSprite.SetAlpha(1,0);
    }
    
    
    /// <summary>
    /// Shows the pupil first, so a mood change made mid-blink never leaves it hidden, and kills any
    /// running move so the newest target wins.
    /// </summary>
    private void Move(Vector3 targetPos)
    {
        OpenEyes();
        
        if (DOTween.IsTweening(pupil))
        {
            pupil.DOKill();
        }
        pupil.DOLocalMove(targetPos, 0.5f);
    }
    
    public void PLookBase()
    {
        Move(Vector3.zero);
    }
    
    public void PLookHappy()
    {
        Move(lookHappy.localPosition);
    }
    
    public void PLookSad()
    {
        Move(lookSad.localPosition);
    }
    
    public void PLookForward()
    {
        Move(lookForward.localPosition);
    }
}
