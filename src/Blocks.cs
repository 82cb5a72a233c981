/*
 * Drives one rotating ring of breakable parts for a shooting stage, a map stage or a bonus stage.
 * StartRotation records the spin direction and movement type and, for most types, builds an
 * endlessly yoyo-looping DOTween sequence that writes speedValue; MyUpdate then turns the ring
 * each frame by that speed. startFanning reveals the child parts one by one and hands the
 * GameManager its next state. aPartIsDestroyed handles each hit: it hides or paint-fills the child
 * for the current hit, turns the ring, counts down remainingLife and reports stage or bonus
 * completion. The child order, partCount, remainingLife and isCw must agree, because child indexes
 * are derived from them.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Blocks : MonoBehaviour
{
    private float MAX_ROTATION_SPEED = 120.0f;
    /// <summary>
    /// Wait between two revealed parts when fanning a normal stage.
    /// </summary>
    private float FANNING_ONE_PART_COMPLETE_SECONDS = 0.020833334f;
    public BlockController blockController;
    /// <summary>
    /// Wait between starting two part animations when fanning a bonus or map stage.
    /// </summary>
    private float BONUS_FANNING_ONE_PART_COMPLETE_SECONDS = 0.041666668f;
    /// <summary>
    /// Time each part takes during fanning to grow to 105% of its final Y scale. The shrink back to
    /// the final size takes scale_down_seconds.
    /// </summary>
    private float scale_up_seconds = 0.350f;
    private float scale_down_seconds = 0.100f;
    private Transform _transform;
    public bool canRotate;

    public float speed;
    /// <summary>
    /// Chooses in MyUpdate between the fixed speed and the tweened speedValue.
    /// </summary>
    private MovementType movementType;
    public float toTurnDegree;
    float tweenValue;
    /// <summary>
    /// Current angular speed in degrees per second. The DOTween sequence built in StartRotation
    /// writes it, and MyUpdate reads it for every movement type except FULL_ROTATE_WITHOUT_STOP.
    /// </summary>
    public float speedValue;
    private StageInfo stageInfo;
    private BonusStageInfo bonusStageInfo;
    public Texture fillAnimationTextureGrayScale;
    [SerializeField]
    private BlockStartTransformInfo startTransformInfoForNormalLevel;
    [SerializeField]
    private BlockStartTransformInfo startTransformInfoForMapLevel;
    /// <summary>
    /// Looping speed profile created by StartRotation. FULL_ROTATE_WITHOUT_STOP creates none.
    /// </summary>
    Sequence mySequence;

    [HideInInspector]
    public int remainingLife;
    [HideInInspector]
    public int partCount;
    [HideInInspector]
    public int destroyedDiamondCount;
    [HideInInspector]
    public bool isCw;

    /// <summary>
    /// Caches the transform that MyUpdate and the hit tweens use.
    /// </summary>
    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    /// <summary>
    /// Places the ring from one of two serialized start poses, one for map levels and one for the
    /// rest. It also stores the controller whose mapLevelImitatorMaterial paint-mode hits pass to
    /// StartFill, so it must run before any paint-mode hit.
    /// </summary>
    public void SetTransformPositionAndScaleAfterInstantiate(bool isMapLevel, BlockController _blockController)
    {
        if (isMapLevel)
        {
            transform.localPosition = startTransformInfoForMapLevel.startLocalPos;
            transform.localScale = startTransformInfoForMapLevel.startLocalScale;
        }
        else
        {
            transform.localPosition = startTransformInfoForNormalLevel.startLocalPos;
            transform.localScale = startTransformInfoForNormalLevel.startLocalScale;
        }
        blockController = _blockController;
    }

    /// <summary>
    /// Switches to a normal stage. It clears any bonus info, because aPartIsDestroyed reads
    /// bonusStageInfo only in bonus mode. Fanning reads stageInfo to keep closed parts hidden.
    /// </summary>
    public void setStageInfo(StageInfo stageInfo)
    {
        destroyedDiamondCount = 0;
        this.bonusStageInfo = null;
        this.stageInfo = stageInfo;
    }

    /// <summary>
    /// Switches to a bonus stage and clears stageInfo, so normal fanning then shows every part.
    /// aPartIsDestroyed needs bonusStageInfo set to decide when all diamonds are gone.
    /// </summary>
    public void setBonusStageInfo(BonusStageInfo bonusStageInfo)
    {
        destroyedDiamondCount = 0;
        this.stageInfo = null;
        this.bonusStageInfo = bonusStageInfo;
    }

    /// <summary>
    /// Adds the signed speed in degrees per second times the frame time to the z angle. It does
    /// nothing while canRotate is false or before a transform is cached.
    /// </summary>
    public void MyUpdate()
    {
        if (canRotate && _transform != null)
        {
            // FULL_ROTATE_WITHOUT_STOP rotates at the fixed speed. Every other type uses speedValue,
            // which is written only by the tween sequence.
            if (movementType == MovementType.FULL_ROTATE_WITHOUT_STOP)
                _transform.eulerAngles += new Vector3(0, 0, speed * Time.deltaTime);
            else
                _transform.eulerAngles += new Vector3(0, 0, speedValue * Time.deltaTime);

        }
    }

    /// <summary>
    /// Starts spinning. Each non-continuous movement type also sets the start angle and builds a
    /// four-step speed profile that loops forever. Every step is linear, and the first and last
    /// steps hold a constant speed for a time derived from one full turn.
    /// </summary>
    public void StartRotation(float speed, MovementType movementType, float toTurnDegree = 0)
    {
        _transform = GetComponent<Transform>();
        this.movementType = movementType;
        this.toTurnDegree = toTurnDegree;
        // Only the magnitude of the argument counts; isCw picks the sign. For example, 90 or -90
        // both give 90 when isCw is true and -90 when it is false.
        speed = Mathf.Abs(speed) * (isCw ? 1 : -1);
        this.speed = speed;
        canRotate = true;
        _transform.gameObject.SetActive(true);

        // Holds full speed, slows to zero over 1.4 s, speeds back up over 0.8 s, then holds. For
        // example, at speed 30 a full turn takes 12 s, so the holds last 1 s - 0.4 = 0.6 s and 3 s
        // - 0.4 = 2.6 s.
        if (movementType == MovementType.ROTATE_90_PLUS_180)
        {
            mySequence = DOTween.Sequence();
            // Seconds for one full turn at this speed; at 90 degrees per second it is 4 s. Short
            // turns can make the subtracted step lengths small.
            float oneCycleMaxAnimatedTime = (360.0f / Mathf.Abs(speed));
            // The sequence starts from this fixed angle, so the speed profile lines up with the
            // ring's position.
            _transform.localEulerAngles = new Vector3(0, 0, toTurnDegree);
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, speed, (oneCycleMaxAnimatedTime / 12) - 0.4f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, 0, 1.4f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, 0, speed, 0.8f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, speed, (oneCycleMaxAnimatedTime / 4) - 0.4f).SetEase(Ease.Linear));
            // Yoyo looping plays the four steps forward and then backward, endlessly, so the speed
            // profile is mirrored on every other pass.
            mySequence.SetLoops(-1, LoopType.Yoyo);
        }

        // Holds speed for a third of a turn minus 0.2 s, stops over 0.4 s, reverses to -speed over
        // 1.6 s, then holds -speed. For example, at speed 30 (12 s per turn) the steps last 3.8,
        // 0.4, 1.6 and 0.2 s.
        if (movementType == MovementType.ROTATE_270_MINUS_90)
        {
            mySequence = DOTween.Sequence();
            float oneCycleMaxAnimatedTime = (360.0f / Mathf.Abs(speed));
            _transform.localEulerAngles = new Vector3(0, 0, toTurnDegree);
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, speed, (oneCycleMaxAnimatedTime / 3) - 0.2f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, 0, 0.4f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, 0, -speed, 1.6f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, -speed, -speed, (oneCycleMaxAnimatedTime / 12) - 0.8f).SetEase(Ease.Linear));
            mySequence.SetLoops(-1, LoopType.Yoyo);
        }

        // Holds a quarter turn minus 0.4 s, stops, reverses over 0.8 s and holds -speed for the
        // same time. At speed 90 (4 s per turn) each hold is 0.6 s.
        if (movementType == MovementType.SLOW_DOWN_RETURN_BACK_AT_180)
        {
            mySequence = DOTween.Sequence();
            float oneCycleMaxAnimatedTime = (360.0f / Mathf.Abs(speed));
            _transform.localEulerAngles = new Vector3(0, 0, toTurnDegree);
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, speed, (oneCycleMaxAnimatedTime / 4) - 0.4f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, 0, 0.8f).SetEase(Ease.Linear));//bu dur devam et ilk kez
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, 0, -speed, 0.8f).SetEase(Ease.Linear));//eks yonnde mekaniyor ilk kez
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, -speed, -speed, (oneCycleMaxAnimatedTime / 4) - 0.4f).SetEase(Ease.Linear));
            mySequence.SetLoops(-1, LoopType.Yoyo);
        }

        // Like the 180 variant but starts half a turn further on and holds for half a turn minus
        // 0.4 s, which is 1.6 s at speed 90. An if/else-if chain starts here, apart from the
        // earlier separate ifs; FULL_ROTATE_WITHOUT_STOP matches none of them.
        if (movementType == MovementType.SLOW_DOWN_RETURN_BACK_AT_360)
        {
            mySequence = DOTween.Sequence();
            float oneCycleMaxAnimatedTime = (360.0f / Mathf.Abs(speed));
            _transform.localEulerAngles = new Vector3(0, 0, toTurnDegree + 180);
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, speed, (oneCycleMaxAnimatedTime / 2) - 0.4f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, 0, 0.8f).SetEase(Ease.Linear));//bu dur devam et ilk kez
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, 0, -speed, 0.8f).SetEase(Ease.Linear));//eks yonnde mekaniyor ilk kez
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, -speed, -speed, (oneCycleMaxAnimatedTime / 2) - 0.4f).SetEase(Ease.Linear));
            mySequence.SetLoops(-1, LoopType.Yoyo);
        }
        else if (movementType == MovementType.SLOW_DOWN_CONTINUE_ROTATE_AT_180)
        {
            // Slows to zero over 1.2 s and then speeds back up in the same direction, so the ring
            // pauses without reversing. At speed 90 each hold is 1 s - 0.6 = 0.4 s.
            mySequence = DOTween.Sequence();
            float oneCycleMaxAnimatedTime = (360.0f / Mathf.Abs(speed));
            _transform.localEulerAngles = new Vector3(0, 0, toTurnDegree);
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, speed, (oneCycleMaxAnimatedTime / 4) - 0.6f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, 0, 1.2f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, 0, speed, 1.2f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, speed, (oneCycleMaxAnimatedTime / 4) - 0.6f).SetEase(Ease.Linear));
            mySequence.SetLoops(-1, LoopType.Yoyo);
        }
        else if (movementType == MovementType.SLOW_DOWN_CONTINUE_ROTATE_AT_360)
        {
            // Pause-and-continue profile that starts half a turn further on, with holds of half a
            // turn minus 0.6 s (1.4 s at speed 90).
            mySequence = DOTween.Sequence();
            float oneCycleMaxAnimatedTime = (360.0f / Mathf.Abs(speed));
            _transform.localEulerAngles = new Vector3(0, 0, toTurnDegree + 180);
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, speed, (oneCycleMaxAnimatedTime / 2) - 0.6f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, 0, 1.2f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, 0, speed, 1.2f).SetEase(Ease.Linear));
            mySequence.Append(DOTween.To(delegate (float x) { speedValue = x; }, speed, speed, (oneCycleMaxAnimatedTime / 2) - 0.6f).SetEase(Ease.Linear));
            mySequence.SetLoops(-1, LoopType.Yoyo);
        }
    }

    /// <summary>
    /// Clears only the flag. mySequence keeps writing speedValue, so after continueRotation the
    /// ring resumes at whatever speed the tween has then reached.
    /// </summary>
    public void StopRotation()
    {
        canRotate = false;
    }


    /// <summary>
    /// Also called by bonus and map fanning once the last part has grown, so the ring spins only
    /// after it is fully shown.
    /// </summary>
    public void continueRotation()
    {
        canRotate = true;
    }

    public void setCw(bool state)
    {
        isCw = state;
    }

    /// <summary>
    /// Handles one ball hit. Hits count only while the state is INGAME, and the score is added
    /// before any other check, even in bonus mode after lives are used up. In bonus mode only hits
    /// on an active inner object use a life. Otherwise the child for this hit is hidden, or
    /// paint-filled in paint mode, the ring turns by one part and remainingLife drops by one.
    /// </summary>
    public void aPartIsDestroyed(Ball b,float yPos ,GameObject innerRotatingCircleHitGameObject = null,bool shouldGiveGold=false)
    {
        if (GameManager.instance.gameState != GameState.INGAME)
            return;

        GameManager.instance.incrementScore(this, b, yPos);
        if (GameManager.instance.isInBonusMode())
        {
            if (remainingLife == 0)
                return;

            // The activeInHierarchy check stops a part that is already hidden from being counted
            // twice.
            if (innerRotatingCircleHitGameObject != null && innerRotatingCircleHitGameObject.activeInHierarchy)
            {   
                if(shouldGiveGold)
                {
                    destroyedDiamondCount++;
                    // The coin animation starts from the hit object's first child.
                    CoinCollectAnimationController.instance.PlayCoinCollectAnim(innerRotatingCircleHitGameObject.transform.GetChild(0).gameObject);
                    MarketManager.instance.earnCoin(GameManager.instance.bonusMultiplier);
                }
                innerRotatingCircleHitGameObject.SetActive(false);
                remainingLife--;
            }

            // The bonus ends when lives run out or every diamond is taken. Both cases report
            // diamonds times multiplier, for example 3 diamonds at multiplier 2 give 6.
            if (remainingLife == 0)
            {
                GameManager.instance.bonusLevelCompleted(destroyedDiamondCount * GameManager.instance.bonusMultiplier);
            }
            else if (destroyedDiamondCount == bonusStageInfo.diamondIndexes.Count)
            {
                GameManager.instance.bonusLevelCompleted(destroyedDiamondCount * GameManager.instance.bonusMultiplier);
            }
        }
        else
        {
            // Clockwise hits use children in order 0, 1, 2 and so on: index partCount -
            // remainingLife before the decrement, so with 8 parts the first hit is child 0 and the
            // second is child 1.
            if (isCw)
            {
                if (!GameManager.PaintMode)
                {
                    transform.GetChild(partCount - remainingLife).gameObject.SetActive(false);
                    // The target z is -10 minus one part width per earlier hit, with the width
                    // from integer division. With 8 parts the first hit aims at -10 and the second
                    // at -55; with 7 parts the width is 51. RotateMode.Fast takes the shortest
                    // way, over one ball interval.
                    _transform.DORotate(new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -10 - ((partCount - remainingLife) * (360 / partCount))), Player.instance.TIME_INTERVAL_BETWEEN_TWO_BALLS, RotateMode.Fast);
                    remainingLife--;
                }
                else
                {
                    // In paint mode the part stays visible and gets filled instead of hidden. The
                    // splash uses the ball colour in map mode and the part material's _FillColor
                    // otherwise.
                    Transform childTobeUsed = transform.GetChild(partCount - remainingLife);
                    TimeFillTrigger timeFillTriggerTobeUsed = childTobeUsed.GetComponent<TimeFillTrigger>();
                    if (GameManager.instance.isInMapMode())
                    {
                        timeFillTriggerTobeUsed.StartFill(partCount - remainingLife, blockController.mapLevelImitatorMaterial, null, true);
                        SplashParticleManager.instance.PlaySplashParticle(childTobeUsed, b.ballColor);
                    }
                    else
                    {
                        timeFillTriggerTobeUsed.StartFill(partCount - remainingLife, blockController.mapLevelImitatorMaterial, null, true);
                        SplashParticleManager.instance.PlaySplashParticle(childTobeUsed, childTobeUsed.GetComponent<MeshRenderer>().material.GetColor("_FillColor"));
                    }
                    
                    
                   
                    // Stretches the part 10% in Y and nudges it up and toward +z. Yoyo with 2
                    // loops plays each tween out and back, so the part returns to its start.
                    childTobeUsed.DOScale(new Vector3(childTobeUsed.localScale.x, childTobeUsed.localScale.y * 1.1f, childTobeUsed.localScale.z), 0.4f).SetLoops(2, LoopType.Yoyo);
                    childTobeUsed.DOMove(childTobeUsed.position + new Vector3(0, 0.1f, 0.2f), 0.3f).SetLoops(2, LoopType.Yoyo);
                    _transform.DORotate(new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -10 - ((partCount - remainingLife) * (360 / partCount))), Player.instance.TIME_INTERVAL_BETWEEN_TWO_BALLS, RotateMode.Fast);
                    remainingLife--;
                    // Runs after the decrement, so it sees the remaining count that already
                    // includes this hit.
                    activateInvisibleBrokenParts();
                }
            }
            else
            {
                // Counter-clockwise hits use child 0 first, then child remainingLife. With 8 parts
                // the order is 0, 7, 6, 5 and so on down to 1, so each child is used once.
                if (!GameManager.PaintMode)
                {
                    if(remainingLife==partCount)
                    {
                        _transform.GetChild(0).gameObject.SetActive(false);
                    }
                    else
                    {
                        _transform.GetChild(remainingLife).gameObject.SetActive(false);
                    }
                    // Mirrors the clockwise turn: +10 plus one part width per earlier hit.
                    _transform.DORotate(new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 10 + ((partCount - remainingLife) * (360 / partCount))), Player.instance.TIME_INTERVAL_BETWEEN_TWO_BALLS, RotateMode.Fast);
                    remainingLife--;
                }
                else
                {
                    // Same child order as the non-paint branch, with the fill index matching the
                    // child used.
                    if (remainingLife == partCount)
                    {
                        Transform childTobeUsed = _transform.GetChild(0);
                        TimeFillTrigger timeFillTriggerTobeUsed = childTobeUsed.GetComponent<TimeFillTrigger>();
                        if (GameManager.instance.isInMapMode())
                        {
                            timeFillTriggerTobeUsed.StartFill(0, blockController.mapLevelImitatorMaterial,null,true);
                            SplashParticleManager.instance.PlaySplashParticle(childTobeUsed, b.ballColor);
                        }
                        else
                        {
                            timeFillTriggerTobeUsed.StartFill(0, blockController.mapLevelImitatorMaterial,null,true);
                            SplashParticleManager.instance.PlaySplashParticle(childTobeUsed, childTobeUsed.GetComponent<MeshRenderer>().material.GetColor("_FillColor"));
                        }
                        
                       
                        childTobeUsed.DOScale(new Vector3(childTobeUsed.localScale.x, childTobeUsed.localScale.y * 1.1f, childTobeUsed.localScale.z), 0.4f).SetLoops(2, LoopType.Yoyo);
                        childTobeUsed.DOMove(childTobeUsed.position + new Vector3(0,0.1f,0.2f),0.3f).SetLoops(2, LoopType.Yoyo);
                    }
                    else
                    {
                        Transform childTobeUsed = _transform.GetChild(remainingLife);
                        TimeFillTrigger timeFillTriggerTobeUsed = childTobeUsed.GetComponent<TimeFillTrigger>();
                        if (GameManager.instance.isInMapMode())
                        {
                            timeFillTriggerTobeUsed.StartFill(remainingLife, blockController.mapLevelImitatorMaterial,null,true);
                            SplashParticleManager.instance.PlaySplashParticle(childTobeUsed, b.ballColor);
                        }
                        else
                        {
                            timeFillTriggerTobeUsed.StartFill(remainingLife, blockController.mapLevelImitatorMaterial,null,true);
                            SplashParticleManager.instance.PlaySplashParticle(childTobeUsed, childTobeUsed.GetComponent<MeshRenderer>().material.GetColor("_FillColor"));
                        }
                        
                        
                        childTobeUsed.DOScale(new Vector3(childTobeUsed.localScale.x, childTobeUsed.localScale.y * 1.1f, childTobeUsed.localScale.z), 0.4f).SetLoops(2, LoopType.Yoyo);
                        childTobeUsed.DOMove(childTobeUsed.position + new Vector3(0, 0.1f, 0.2f), 0.3f).SetLoops(2, LoopType.Yoyo);
                    }

                    _transform.DORotate(new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 10 + ((partCount - remainingLife) * (360 / partCount))), Player.instance.TIME_INTERVAL_BETWEEN_TWO_BALLS, RotateMode.Fast);
                    remainingLife--;
                    activateInvisibleBrokenParts();
                    
                }
            }

            // In normal stages the stage ends when the last part is hit; bonus stages end in their
            // own branch.
            if (remainingLife == 0)
            {
                GameManager.instance.stageCompleted();
            }
        }

    }

    /// <summary>
    /// Stops any fanning run before starting a new one, so a second call restarts the reveal
    /// instead of running two at once. Stopping by name works because the coroutine is started by
    /// name.
    /// </summary>
    public void startFanning()
    {
        StopCoroutine("startFanningThread");
        StartCoroutine("startFanningThread");
    }

    /// <summary>
    /// Hides every part and then shows them again one by one, starting from the first or the last
    /// part at random. Bonus and map stages grow each part from a tenth of its final Y scale; the
    /// last part's finishing tween restarts rotation and sets the game state. Normal stages only
    /// switch parts on, skip closed ones and set the state at the final index, without calling
    /// continueRotation.
    /// </summary>
    IEnumerator startFanningThread()
    {
        // Final Y scale of every part in bonus mode.
        float bonusLevelOnePartLocalScaleY = 0.78f;

        if (GameManager.instance.isInBonusMode()||GameManager.instance.isInMapMode())
        {
            foreach (Transform child in _transform)
            {
                child.gameObject.SetActive(false);
            }

            int fanOrder = UnityEngine.Random.Range(0, 2);
            // Map stages take the target Y scale from the first child's X scale.
            float finalYScaleToUse= _transform.GetChild(0).localScale.x;
            if (GameManager.instance.isInBonusMode())
            {
                finalYScaleToUse = bonusLevelOnePartLocalScaleY;
                UiManager.instance.startBonusTextAnimation();
            }
            if (fanOrder == 0)
            {
              
                for (int i = 0; i < partCount; i++)
                {
                    Transform child = _transform.GetChild(i);
                    child.gameObject.SetActive(true);
                    child.localScale =new Vector3(child.localScale.x,finalYScaleToUse/10, child.localScale.z);
                    // A copy of the loop index for the completion callbacks; capturing i itself
                    // would give every callback the value i has after the loop.
                    int childIndex = i;
                    child.DOScaleY(finalYScaleToUse*1.05f,scale_up_seconds).OnComplete(()=> {
                        child.DOScaleY(finalYScaleToUse,scale_down_seconds).OnComplete(()=> {

                            child.localScale = new Vector3(child.localScale.x, finalYScaleToUse, child.localScale.z);
                            // Every part uses the same durations and starts in order, so the last
                            // one started finishes last and is the one to hand over control.
                            if (childIndex == partCount - 1)
                            {
                                continueRotation();
                                // Stage 0 waits in READY_FOR_SHOOT; later stages go straight to
                                // INGAME.
                                if (GameManager.instance.currentStage == 0)
                                {
                                    GameManager.instance.gameState = GameState.READY_FOR_SHOOT;
                                }
                                else
                                {
                                    GameManager.instance.gameState = GameState.INGAME;
                                }
                            }
                        });
                        
                    });
                    yield return new WaitForSeconds(BONUS_FANNING_ONE_PART_COMPLETE_SECONDS);
                }
            }
            else
            {

                // The same reveal in reverse order, so here the part with index 0 finishes last.
                for (int i = partCount - 1; i >= 0; i--)
                {
                    Transform child = _transform.GetChild(i);
                    child.localScale = new Vector3(child.localScale.x, finalYScaleToUse / 10, child.localScale.z);
                    child.gameObject.SetActive(true);
                    int childIndex = i;
                    child.DOScaleY(finalYScaleToUse*1.05f, scale_up_seconds).OnComplete(() => {
                        child.DOScaleY(finalYScaleToUse, scale_down_seconds).OnComplete(() => {
                            child.localScale = new Vector3(child.localScale.x, finalYScaleToUse, child.localScale.z);
                            if (childIndex == 0)
                            {
                                continueRotation();
                                if (GameManager.instance.currentStage == 0)
                                {
                                    GameManager.instance.gameState = GameState.READY_FOR_SHOOT;
                                }
                                else
                                {
                                    GameManager.instance.gameState = GameState.INGAME;
                                }
                            }
                        });
                        
                    });
                    yield return new WaitForSeconds(BONUS_FANNING_ONE_PART_COMPLETE_SECONDS);
                }
            }
        }
        else
        {
            // Normal stages show parts at full size right away, without scale tweens.
            foreach (Transform child in _transform)
            {
                child.gameObject.SetActive(false);
            }

            // Range with int bounds excludes the maximum, so fanOrder is 0 or 1.
            int fanOrder = UnityEngine.Random.Range(0, 2);
            if (fanOrder == 0)
            {
                for (int i = 0; i < partCount; i++)
                {
                    bool isInnerCircleActive = true;
                    // Without stageInfo every part is shown. Parts listed in
                    // innerCircle_blockToBeClosedIndexes stay hidden and add no wait.
                    if (stageInfo != null)
                    {
                        isInnerCircleActive = !stageInfo.innerCircle_blockToBeClosedIndexes.Contains(i);
                        this.transform.GetChild(i).gameObject.SetActive(!stageInfo.innerCircle_blockToBeClosedIndexes.Contains(i));
                    }
                    this.transform.GetChild(i).gameObject.SetActive(isInnerCircleActive);
                    if (isInnerCircleActive)
                    {
                        yield return new WaitForSeconds(FANNING_ONE_PART_COMPLETE_SECONDS);
                    }
                    // The state is set at the final index even when that part stays hidden.
                    if (i == partCount - 1)
                    {
                        if (GameManager.instance.currentStage == 0)
                        {
                            GameManager.instance.gameState = GameState.READY_FOR_SHOOT;
                        }
                        else
                        {
                            GameManager.instance.gameState = GameState.INGAME;
                        }
                    }
                }
            }
            else
            {

                for (int i = partCount - 1; i >= 0; i--)
                {
                    bool isInnerCircleActive=true;
                    if (stageInfo != null)
                    {
                        isInnerCircleActive = !stageInfo.innerCircle_blockToBeClosedIndexes.Contains(i);
                        this.transform.GetChild(i).gameObject.SetActive(!stageInfo.innerCircle_blockToBeClosedIndexes.Contains(i));
                    }
                    this.transform.GetChild(i).gameObject.SetActive(isInnerCircleActive);
                    if (isInnerCircleActive)
                    {
                        yield return new WaitForSeconds(FANNING_ONE_PART_COMPLETE_SECONDS);
                    }
                    if (i == 0)
                    {
                        if (GameManager.instance.currentStage == 0)
                        {
                            GameManager.instance.gameState = GameState.READY_FOR_SHOOT;
                        }
                        else
                        {
                            GameManager.instance.gameState = GameState.INGAME;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs only when leaving broken parts is turned on. The SettingsManager setting is used when
    /// that manager exists, and Values.LEAVE_BLOCKS_BROKEN otherwise.
    /// </summary>
    private void activateInvisibleBrokenParts(Material materialToBeUsed = null,int indexToHide = -1)
    {
        if (SettingsManager.instance != null)
        {
            if (!SettingsManager.instance.isLeavingGlassBroken)
            {
                return;
            }
        }
        else
        {
            if (!Values.LEAVE_BLOCKS_BROKEN)
            {
                return;
            }
        }

        // Range with int bounds gives 0 to 7.
        int invisibleBrokenIndexToUse = UnityEngine.Random.Range(0, 8);

        // With the default -1, counter-clockwise gives partCount - 1 - remainingLife and clockwise
        // gives remainingLife. For example, with 8 parts and 7 left these are 0 and 7.
        if (!isCw)
        {
            if (indexToHide == -1)
            {
                indexToHide = partCount - 1 - remainingLife;
            }
            else if (indexToHide == 0)
            {
                indexToHide = partCount - 1 - indexToHide;
            }
        }
        else
        {
            if (indexToHide == -1)
            {
                indexToHide = remainingLife;
            }
            else if (indexToHide == 0)
            {
                indexToHide = partCount - 1 - indexToHide;
            }
            else
            {
                indexToHide--;
            }
        }   
    }
}
