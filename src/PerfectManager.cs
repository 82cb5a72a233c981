/*
 * Drives a perfect meter and the perfect mode it unlocks. In the INGAME state, Update fills
 * perfectTimer while the player shoots and drains it otherwise, mirroring it in powerCircle; at
 * 2.2 seconds it sets isInPerfecMode and calls doPerfect on the IPerfectMode picked in Awake. A
 * mode ends through stopPerfect, which leads to perfectFinished clearing the meter and then
 * calling afterStopPerfect. While the mode runs, canPlayerShoot and canPlayerBeKilled defer to it;
 * FreezePerfectMode halts and fills the current outer circle, and FastShootingPerfectMode triggers
 * automatic shooting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PerfectManager : MonoBehaviour
{
    public Transform powerOnGUIShowingTransform;
    public Image powerCircle;
    public Animation powerBtnAnim;
    public bool isInPerfecMode;
    /// <summary>
    /// fillAmount is perfectTimer divided by 2.2, so 1.1 seconds of net shooting shows half a
    /// circle.
    /// </summary>
    private const float PERFECT_TIME = 2.2f;
    public PerfectType perfectType;
    public bool isShooting;
    private float perfectTimer;
    public static PerfectManager instance;
    public ParticleSystem frozenParticleSystem;
    private IPerfectMode perfectMode;

    private void Awake()
    {
        instance = this;
        this.isInPerfecMode = false;
        // Chosen once from perfectType, so changing perfectType later does not switch the mode.
        this.perfectMode = getPlayerChoiceForPerfectMode();
    }
    
    private IPerfectMode getPlayerChoiceForPerfectMode()
    {
        if (perfectType == PerfectType.FREEZE)
        {
            return new FreezePerfectMode();
        }
        else
        {
            return new FastShootingPerfectMode();
        }
    }

    public void perfectFinished()
    {
        // The guard makes a late delayed call after reset do nothing.
        if (this.isInPerfecMode)
        {
            this.isShooting = false;
            this.isInPerfecMode = false;
            this.perfectTimer = 0f;
            this.powerCircle.fillAmount = 0f;
            this.powerBtnAnim.Stop();
            this.perfectMode.afterStopPerfect();
        }
    }

    public void reset()
    {
        this.isShooting = false;
        // In FastShootingPerfectMode stopPerfect calls perfectFinished at once, which still sees
        // the flag set and runs afterStopPerfect.
        if (this.isInPerfecMode)
        {
            this.perfectMode.stopPerfect();
        }
        this.isInPerfecMode = false;
        this.perfectTimer = 0f;
        this.powerCircle.fillAmount = 0f;
        this.powerBtnAnim.Stop();
    }

    public void ShootStarted()
    {
        this.isShooting = true;
    }

    public void ShootFinished()
    {
        this.isShooting = false;
    }

    private void Update()
    {
        // The meter pauses while the booster status is off or bonus mode is on.
        if (!Values.BOOSTER_ACTIVE_STATUS || GameManager.instance.isInBonusMode())
        {
            return;
        }
        if (!this.isInPerfecMode && GameManager.instance.gameState == GameState.INGAME)
        {
            if (this.isShooting)
            {
                this.perfectTimer += Time.deltaTime;
            }
            else
            {
                // Draining is 1.33 times faster than filling: one second of shooting empties in
                // about 0.75 seconds idle.
                this.perfectTimer -= 1.33f * Time.deltaTime;
            }
            this.perfectTimer = Mathf.Max(this.perfectTimer, 0f);
            this.powerCircle.fillAmount = this.perfectTimer / PERFECT_TIME;
            // Once set, the flag stops all meter updates until perfectFinished or reset clears it.
            if (this.perfectTimer >= PERFECT_TIME)
            {
                this.isInPerfecMode = true;
                this.powerBtnAnim.Play();
                this.perfectMode.doPerfect();
            }
        }
    }

    public bool canPlayerShoot()
    {
        // Outside perfect mode shooting is allowed and the player can be killed; inside it the mode
        // decides.
        if (!this.isInPerfecMode)
        {
            return true;
        }
        return this.perfectMode.canPlayerShoot();
    }

    public bool canPlayerBeKilled()
    {
        if (!this.isInPerfecMode)
        {
            return true;
        }
        return this.perfectMode.canPlayerBeKilled();
    }


    public void perfectModeStopThread(float time)
    {
        // Started by name, so it runs the coroutine below: wait time seconds, then call
        // stopPerfect on the current mode.
        base.StartCoroutine("invokeStopPerfectMode", time);
    }

    private IEnumerator invokeStopPerfectMode(float time)
    {
        yield return new WaitForSeconds(time);
        this.perfectMode.stopPerfect();
    }   

    /// <summary>
    /// Enters perfect mode directly, bypassing the meter.
    /// </summary>
    public void willBeRemovedPerfectButtonActivator()
    {
        this.isInPerfecMode = true;
        this.powerBtnAnim.Play();
        this.perfectMode.doPerfect();
    }
    
    public void perfectFinishedDelayly(float amount)
    {
        base.Invoke("perfectFinished", amount);
    }
}

/// <summary>
/// Freezes the current block: doPerfect stops the outer circle, flies the particle from the player
/// to halka in 0.25 s, then fills each child over 0.3 s and schedules stopPerfect 0.9 s later;
/// stopPerfect unfills over 1 s and finishes after it, and afterStopPerfect resumes rotation. The
/// player may shoot but cannot be killed.
/// </summary>
class FreezePerfectMode : IPerfectMode
{
    private float fillUpTime = 0.3f;
    private float deFillTime = 1f;
    private float freezingTime = 1f;

    public void doPerfect()
    {
        BlockController bc = GameManager.instance.getCurrentBlockController();
        if (bc != null)
        {
            bc.outerCircle.StopRotation();

            PerfectManager.instance.frozenParticleSystem.transform.position = Player.instance.transform.position;
            PerfectManager.instance.frozenParticleSystem.gameObject.SetActive(true);
            PerfectManager.instance.frozenParticleSystem.Play();

            PerfectManager.instance.frozenParticleSystem.transform.DOMove(bc.halka.transform.position, 0.25f)
            .OnComplete(() =>
            {
                PerfectManager.instance.frozenParticleSystem.gameObject.SetActive(false);
                foreach (Transform child in bc.outerCircle.transform)
                {
                    // Each child of outerCircle needs a TimeFillForOuterObstacles component, or
                    // this line throws.
                    child.GetComponent<TimeFillForOuterObstacles>().StartFill(fillUpTime);
                }
                PerfectManager.instance.perfectModeStopThread(fillUpTime * 3);
            });
        }
    }
    
    public void stopPerfect()
    {
        BlockController bc = GameManager.instance.getCurrentBlockController();
        if (bc != null && bc.outerCircle != null)
        {
            foreach (Transform child in bc.outerCircle.transform)
            {
                child.GetComponent<TimeFillForOuterObstacles>().startDeFill(deFillTime);
            }
            PerfectManager.instance.perfectFinishedDelayly(deFillTime);
        }
    }

    public void afterStopPerfect()
    {
        BlockController bc = GameManager.instance.getCurrentBlockController();
        if (bc != null)
        {
            bc.outerCircle.continueRotation();
        }
    }

    public bool canPlayerShoot()
    {
        return true;
    }

    public bool canPlayerBeKilled()
    {
        return false;
    }
}

/// <summary>
/// Starts one second of automatic shooting and stops 0.3 s after it ends; stopPerfect finishes
/// straight away, and until then the player can neither shoot manually nor be killed.
/// </summary>
class FastShootingPerfectMode : IPerfectMode
{
    private float fastShootingTime = 1f;

    public void doPerfect()
    {
        Player.instance.doAutomaticalShooting(fastShootingTime);
        PerfectManager.instance.perfectModeStopThread(fastShootingTime + 0.3f);
    }

    public void stopPerfect()
    {
        PerfectManager.instance.perfectFinished();
    }

    public void afterStopPerfect()
    {
    }

    public bool canPlayerShoot()
    {
        return false;
    }

    public bool canPlayerBeKilled()
    {
        return false;
    }
}
