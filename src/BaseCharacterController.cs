/*
 * Drives a 2D character's face and body through DOTween and an Animator. It runs a blink loop that
 * restarts itself, a tail sway that never stops, and a hand wave with a hook at its end. It also
 * sets the walk parameters and switches between three moods: base, happy and sad. A mood change
 * fades sprite sets in and out, sends every PupilController to a matching look, and stops or
 * restarts blinking. Happy and sad can schedule a return to base two seconds later, and subclasses
 * override Start, WavingHand and EndingWave to change which of these run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using Random = UnityEngine.Random;

public class BaseCharacterController : MonoBehaviour
{
    /// <summary>
    /// Animator parameter names; they must match the parameters defined in the assigned Animator
    /// controller exactly.
    /// </summary>
    protected const string WalkBool = "walk";
    protected const string WalkSpeed = "walkSpeed";
     
    /// <summary>
    /// When false, closing the eyes only shows the closed-eye sprite over the base eyes and leaves
    /// the base eyes visible.
    /// </summary>
    [Header("Char Eyes"), SerializeField]
    private bool isEyeClosing = true;
    
    [SerializeField] private Animator charAnimator;
    
    /// <summary>
    /// Every pupil is told to close, open and look in step with the face; an empty list just skips
    /// those calls.
    /// </summary>
    [SerializeField] 
    private List<PupilController> pupils = new List<PupilController>();
   
    /// <summary>
    /// Char Parts
    /// </summary>
    [SerializeField] private tk2dSprite eyesBase;
    [SerializeField] private tk2dSprite eyesHappy;
    [SerializeField] private tk2dSprite eyesSad;
    [SerializeField] private tk2dSprite eyesClosed;
    
    [Header("Char Mouths"), SerializeField] 
    private tk2dSprite mouthBase;
    [SerializeField] private tk2dSprite mouthHappy;
    [SerializeField] private tk2dSprite mouthSad;
    
    [Header("Other body parts"),SerializeField] 
    protected Transform head;
    [SerializeField] private Transform tail;
    
    
    [SerializeField] protected tk2dSprite waveHand;
    [SerializeField] private float waveDegree = 180;
    [SerializeField] private float tailDegree = 10;

    
    /// <summary>
    /// Exactly one of these three flags is true at a time. Each Stand*Face method checks its own
    /// flag, so asking for the current mood again does nothing, and for base it starts no second
    /// blink loop.
    /// </summary>
    private bool isStateBase = true;
    private bool isStateHappy;
    private bool isStateSad;


    /// <summary>
    /// Current blink loop; StopBlink kills it and StandBaseFace starts a new one.
    /// </summary>
    protected Sequence BlinkAnimation;
    
    
    /// <summary>
    /// Each instance gets its own tail period between 0.7 and 1.5 s, so characters placed together
    /// sway out of step.
    /// </summary>
    protected virtual void Start()
    {
        StartBlink();
        TailWaving(Random.Range(.7f, 1.5f));
    }
    

    /// <summary>
    /// One cycle waits a random 0–3 s, closes the eyes, holds 0.1 s, opens them and holds 0.1 s.
    /// OnComplete then calls StartBlink again, so blinking repeats until the sequence is killed; a
    /// plain Kill does not fire OnComplete, which is how StopBlink ends the loop.
    /// </summary>
    protected virtual void StartBlink()
    {
        BlinkAnimation = DOTween.Sequence();
        if (DOTween.IsTweening(BlinkAnimation) == false)
        {
            BlinkAnimation.AppendInterval(Random.Range(0f, 3f))
                .AppendCallback(() =>
                {
                    pupils.ForEach(a => a.CloseEyes());
                    CloseEyes();
                })
                .AppendInterval(0.1f)
                .AppendCallback(() =>
                {
                    pupils.ForEach(a => a.OpenEyes());
                    OpenEyes();
                })
                .AppendInterval(0.1f)
                .OnComplete(() => { StartBlink(); });
        }
    }


    protected virtual void CloseEyes()
    {
        eyesClosed.SetAlpha(1f,0);
        
        if(isEyeClosing)
        {
            eyesBase.SetAlpha(0f,0);
        }
    }

    protected virtual void OpenEyes()
    {
        eyesClosed.SetAlpha(0f,0);
        
        if(isEyeClosing)
        {
            eyesBase.SetAlpha(1f,0);
        }
    }

    /// <summary>
    /// Reopens the pupils and hides the closed-eye sprite even if a blink was mid-close; the base
    /// eye sprite is left to the mood method that calls this.
    /// </summary>
    private void StopBlink()
    {
        BlinkAnimation.Kill();
        pupils.ForEach(a => a.OpenEyes());
        eyesClosed.SetAlpha(0f,0.05f);
    }

    /// <summary>
    /// With waveDegree 180, the hand turns to 180 in 0.5 s, then swings through six 0.2 s legs
    /// between 180 and 155. Yoyo with an even count ends back at 180. The hand then returns to the
    /// z angle read at the start in 0.5 s, about 2.2 s in all, and finally calls EndingWave. If the
    /// hand is already tweening, no new wave is appended.
    /// </summary>
    protected virtual void WavingHand()
    {
        var handTr = waveHand.transform;
        float startAngle = handTr.eulerAngles.z;
        var seq = DOTween.Sequence();

        if (DOTween.IsTweening(handTr) == false)
        {
            seq
                .Append(handTr.DOLocalRotate(Vector3.forward * waveDegree, 0.5f).SetEase(Ease.OutSine))
                .Append(handTr.DOLocalRotate(Vector3.forward * (waveDegree - 25), 0.2f).SetLoops(6, LoopType.Yoyo)
                    .SetEase(Ease.Linear))
                .Append(handTr.DOLocalRotate(Vector3.forward * startAngle, 0.5f).SetEase(Ease.OutSine))
                .OnComplete(() => { EndingWave(); });
        }
    }

    /// <summary>
    /// Public entry point; goes through the virtual WavingHand so subclass overrides run.
    /// </summary>
    public void WaveHand()
    {
        WavingHand();
    }
    
    /// <summary>
    /// Called when a wave finishes; empty here, and subclasses use it to restore their sprites.
    /// </summary>
    protected virtual void EndingWave()
    {
        
    }
    
    /// <summary>
    /// Returns to the neutral face and restarts the blink loop that happy and sad stopped; the sad
    /// sprites are optional here and null-checked.
    /// </summary>
    private void StandBaseFace()
    {
        if (isStateBase == false)
        {
            isStateBase = true;
            isStateHappy = false;
            isStateSad = false;
            
            mouthBase.SetAlpha(1f,0.1f);
            mouthHappy.SetAlpha(0f,0.1f);
            if (mouthSad != null)
            {
                mouthSad.SetAlpha(0f,0.1f);
            }
            
            eyesBase.SetAlpha(1f,0.1f);
            eyesHappy.SetAlpha(0f,0.1f);
            if (eyesSad != null)
            {
                eyesSad.SetAlpha(0f,0.1f);
            }
            pupils.ForEach(a=>a.PLookBase());
            StartBlink();
        }
    }
    /// <summary>
    /// Stops blinking and swaps the base eyes and mouth for the happy ones; the sad sprites may be
    /// left unassigned.
    /// </summary>
    private void StandHappyFace()
    {
        if (isStateHappy == false)
        {
            isStateHappy = true;
            isStateBase = false;
            isStateSad = false;
            StopBlink();
            
            mouthBase.SetAlpha(0f,0.1f);
            mouthHappy.SetAlpha(1f,0.1f);
            if (mouthSad != null)
            {
                mouthSad.SetAlpha(0f,0.1f);
            }
            
            eyesBase.SetAlpha(0f,0.1f);
            eyesHappy.SetAlpha(1f,0.1f);
            if (eyesSad != null)
            {
                eyesSad.SetAlpha(0f,0.1f);
            }
            pupils.ForEach(a=>a.PLookHappy());
        }
    }
    /// <summary>
    /// Unlike the other two moods, this needs mouthSad and eyesSad assigned, since they are used
    /// without null checks.
    /// </summary>
    private void StandSadFace()
    {
        if (isStateSad == false)
        {
            isStateSad = true;
            isStateBase = false;
            isStateHappy = false;
            StopBlink();
            
            mouthBase.SetAlpha(0f,0.1f);
            mouthHappy.SetAlpha(0f,0.1f);
            mouthSad.SetAlpha(1f,0.1f);
            
            eyesBase.SetAlpha(0f,0.1f);
            eyesHappy.SetAlpha(0f,0.1f);
            eyesSad.SetAlpha(1f,0.1f);
            
            pupils.ForEach(a=>a.PLookSad());
        }
    }

    /// <summary>
    /// Also brings the head back from the tilt that StandSad applies.
    /// </summary>
    public virtual void StandBase()
    {
        StandBaseFace();
        head.DOLocalRotate(Vector3.zero, 0.2f);
    }
    /// <summary>
    /// With needBase true, StandBase runs 2 s later through Invoke by name, so the string must
    /// match the method name; a subclass override of StandBase is the one that gets called.
    /// </summary>
    public virtual void StandHappy(bool needBase = true)
    {
        StandHappyFace();              
        if (needBase)
        {
            Invoke("StandBase",2f);
        }
    }
    public void StandSad(bool needBase = true)
    {
        StandSadFace();
        // Tilts the head to -5 degrees on z over 0.2 s; StandBase rotates it back to zero.
        head.DOLocalRotate(Vector3.forward * -5, 0.2f);
        if (needBase)
        {
            Invoke("StandBase",2f);
        }
    }

    /// <summary>
    /// speedOfWalk defaults to 6; UpdateWalkSpeed sets the same two parameters, so a speed change
    /// also turns walking on.
    /// </summary>
    public void StartWalk(float speedOfWalk = 6)
    {
        charAnimator.SetBool(WalkBool, true);
        charAnimator.SetFloat(WalkSpeed, speedOfWalk);
    }

    public void UpdateWalkSpeed(float speedOfWalk)
    {
        charAnimator.SetBool(WalkBool, true);
        charAnimator.SetFloat(WalkSpeed, speedOfWalk);
    }

    /// <summary>
    /// Leaves walkSpeed at its last value for the next walk.
    /// </summary>
    public void StopWalk()
    {
        charAnimator.SetBool(WalkBool, false);
    }
    
    /// <summary>
    /// Rotates by +tailDegree, then by -tailDegree, each relative to the current angle over time
    /// seconds, so each cycle nets zero and the callbacks restart it forever. For example,
    /// tailDegree 10 with time 1 gives a 2 s swing of 10 degrees out and back.
    /// </summary>
    private void TailWaving(float time)
    {
        tail.DOLocalRotate(Vector3.forward * tailDegree, time, RotateMode.LocalAxisAdd).SetEase(Ease.OutSine).OnComplete(() =>
        {
            tail.DOLocalRotate(Vector3.forward * -1 * tailDegree, time, RotateMode.LocalAxisAdd).SetEase(Ease.OutSine).OnComplete(() => { TailWaving(time); });
        });
    }
}
