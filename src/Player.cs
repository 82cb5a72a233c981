/*
 * Player drives the player's shooting and movement between stages. MyUpdate is not a Unity
 * message; it reads per-frame input and Time.deltaTime, so its owner must call it once per frame.
 * It has two modes. While isMovingOverCyclinder is set, the player flies toward a target with the
 * camera following. Otherwise, holding the mouse spawns pooled balls at a fixed interval, and each
 * ball's spawn point is corrected for frame lateness. moveForward and moveVeryForward start the
 * flights. A finished flight either fans to the next stage or shows the level-completed screen,
 * which GameManager and UiManager handle.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour {

    public GameObject ballPrefab;

    /// <summary>
    /// Reset to 0 on the first ball of each press, then compared with lastPerfectShootTime to
    /// measure how late each following ball fires.
    /// </summary>
    private float _time; // dynamic time
    private float _lastShootTime; // last shoot time

    public bool isPressing;

    public Transform cameraContainer;

    public static Player instance;

    [HideInInspector]
    public float TIME_INTERVAL_BETWEEN_TWO_BALLS = 0.1F;

    /// <summary>
    /// Anchor z that the recoil tween pulls back from and returns to; it must be updated whenever
    /// the player changes stage or resets.
    /// </summary>
    private float playerLastZ;
    [HideInInspector]
    public bool isMovingOverCyclinder;

    private float yMovingSpeed = 5;
    private float zMovingSpeed = 10;

    /// <summary>
    /// Flight targets; both the y and the z target must be reached before a flight ends.
    /// </summary>
    private float zTargetPosition;

    private float yTargetPosition;

    private bool showLevelCompleted;

    public float shootingTime = 0.08f;

    [HideInInspector]
    public Vector3 basePositionOfPlayer;

    public ParticleSystem particleSystem;

    [HideInInspector]
    public int bonusLastHitIndex = -1;

    [HideInInspector]
    public GameObject lastHitBonusGameObject;

    /// <summary>
    /// Cooldown until the next ball; it only counts down while shooting is allowed.
    /// </summary>
    float remainingTimeForShoot = 0.1F;

    bool isFirstTimeShoot = true;

    bool isGoldenBallFired;

    /// <summary>
    /// Scheduled time of the next ball on the _time clock; 0 means no ball has fired in the current
    /// press.
    /// </summary>
    float lastPerfectShootTime;
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        basePositionOfPlayer = transform.position;
        _time = -0.2f;
        _lastShootTime = 0.0f;
        playerLastZ = transform.position.z;
        isGoldenBallFired = false;
    }

    public void resetData()
    {
        playIdleAnim();
        isFirstTimeShoot = true;
        isPressing = false;
        if (SettingsManager.instance != null)
        {
            if (SettingsManager.instance.toggleForDisplayChar.isOn)
            {
                MarketManager.instance.reLoadLastSelectedChar();
            }
            else
            {
                foreach (Transform child in transform)
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
    }

    public void doShootingAnimation()
    {
        // Recoil: moves back 0.09 over 0.1 s, then starts the 0.05 s return and, while shooting
        // continues in game with settings closed, loops by calling itself.
        transform.DOMoveZ(playerLastZ - 0.09f, 0.1F).OnComplete(() =>
        {
            transform.DOMoveZ(playerLastZ, 0.05F);
            if (PerfectManager.instance.isShooting && GameManager.instance.gameState == GameState.INGAME && !isMovingOverCyclinder)
            {
                if ((SettingsManager.instance == null) || (!SettingsManager.instance.settingsCanvas.gameObject.activeInHierarchy))
                {
                    doShootingAnimation();
                }
            }
        });
    }

    public void playIdleAnim()
    {
        // The child at lastSelectedCharacterID must carry a CharacterOption.
        transform.GetChild(MarketManager.instance.lastSelectedCharacterID).GetComponent<CharacterOption>().PlayIdleAnim();
    }

    public void playFireAnim()
    {
        transform.GetChild(MarketManager.instance.lastSelectedCharacterID).GetComponent<CharacterOption>().PlayFireAnim();
    }

    public void playFlyAnim()
    {
        transform.GetChild(MarketManager.instance.lastSelectedCharacterID).GetComponent<CharacterOption>().PlayFlyAnim();
    }

    public void setPositionToBase()
    {
        transform.position = basePositionOfPlayer;
        playerLastZ = transform.position.z;
        // playerLastZ is reset first so later recoils return to the base position.
        followCamera();
    }

    public void MyUpdate() {
        _time += Time.deltaTime;

        // Runs even during flights, so a release mid-flight still clears the press timing.
        if (Input.GetMouseButtonUp(0))
        {
            lastPerfectShootTime = 0;
            isGoldenBallFired = false;
        }
        if (isMovingOverCyclinder)
        {
            // With moveForward, y speed is 0 and the y target equals the start y, so only z
            // decides when the flight ends.
            transform.position += new Vector3(0.0f, Time.deltaTime * yMovingSpeed, Time.deltaTime * zMovingSpeed);
            if (!showLevelCompleted)
            {
                followCamera();
            }
            // Example after moveVeryForward: z reaches +8 in about 1.23 s, but y needs 1.6 s for
            // +3.2, so z overshoots to about +10.4.
            if (transform.position.y >= yTargetPosition)
            {
                if (transform.position.z >= zTargetPosition)
                {
                    isMovingOverCyclinder = false;
                    playIdleAnim();
                    if (showLevelCompleted)
                    {
                        setPositionToBase();
                        followCamera();
                        if (GameManager.instance.isInBonusMode())
                        {
                            UiManager.instance.showBonusLevelCompleted();
                        }
                        else
                        {
                            GameManager.instance.showLevelCompleted();
                        }
                    }
                    else
                    {
                        GameManager.instance.doFanning();
                        playerLastZ = transform.position.z;
                        // Returns before isPressing is cleared below, so the flight frame that
                        // finishes the move keeps the press state.
                        return;
                    }
                }
            }
            isPressing = false;
        }
        else
        {
            // Blocked frames clear the press timing and skip the cooldown countdown.
            if (GameManager.instance.gameState != GameState.INGAME
                    || (SettingsManager.instance != null && SettingsManager.instance.settingsCanvas.gameObject.activeInHierarchy)
                    || UiManager.instance.isAnyPanelActive()
                    || !PerfectManager.instance.canPlayerShoot())
            {
                lastPerfectShootTime = 0;
                return;
            }

            remainingTimeForShoot -= Time.deltaTime;
            if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
            {
                isPressing = true;
                // Unity's mouse y counts from the bottom, so presses in the top 20% of the screen
                // never fire.
                if (Input.mousePosition.y < (Screen.height * 0.8f) && isPressing && !isGoldenBallFired && remainingTimeForShoot <= 0)
                {
                    float moveAddition = 0.0f;
                    float deltaTime = 0.0f;
                    if (lastPerfectShootTime <= 0)
                    {
                        this._time = 0.0f;
                        moveAddition = 0;
                        lastPerfectShootTime = this._time;
                    }
                    else
                    {
                        // Example with a 0.1 interval: the second ball fires at _time 0.116
                        // against a schedule of 0.1, so deltaTime is 0.016 and moveAddition is
                        // 0.24.
                        deltaTime = (this._time - lastPerfectShootTime);
                        moveAddition = (deltaTime * 15);
                    }

                    lastPerfectShootTime += TIME_INTERVAL_BETWEEN_TWO_BALLS;

                    Ball ball;

                    if (GameManager.PaintMode && !GameManager.instance.isInBonusMode())
                    {
                        ball = PaintBallPool.instance.getABall();//BallPool
                        ball.setBallSkin();
                    }
                    else
                    {
                        ball = BallPool.instance.getABall();//BallPool
                    }

                    ball.setNormal();
                    // The spawn z is taken from the stage position rather than the tweened
                    // transform, so recoil doesn't shift the balls; late balls start further
                    // ahead.
                    ball.gameObject.transform.position = new Vector3(0.0f, transform.position.y - 0.1f, getPlayerExactPos() + 0.25f + moveAddition);
                    ball.gameObject.SetActive(true);
                    PerfectManager.instance.ShootStarted();
                    // The fire animation and the recoil loop start only on the first ball of a
                    // press.
                    if (isFirstTimeShoot)
                    {
                        isFirstTimeShoot = false;
                        playFireAnim();
                        doShootingAnimation();
                    }
                    // Shortens the next wait by the lateness, e.g. 0.1 − 0.016 = 0.084, which
                    // keeps the average rate at one ball per interval.
                    remainingTimeForShoot = TIME_INTERVAL_BETWEEN_TWO_BALLS - deltaTime;

                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                isPressing = false;
                isGoldenBallFired = false;
                PerfectManager.instance.ShootFinished();
                playIdleAnim();
                isFirstTimeShoot = true;
                lastHitBonusGameObject = null;
                lastPerfectShootTime = 0;
            }

        }
    }

    public void doAutomaticalShooting(float time){
        StartCoroutine("automaticalShooting",time);
    }

    /// <summary>
    /// Fires about time / interval balls, for example about 10 for 1 s at 0.1, always from BallPool
    /// and at scale 0.1, then returns to idle.
    /// </summary>
    IEnumerator automaticalShooting(float time){
        float remainingTime = time;
        while (remainingTime > 0) {
            Ball ball = BallPool.instance.getABall();//BallPool
            ball.setNormal();
            ball.gameObject.transform.position = new Vector3(0.0f, this.transform.position.y - 0.1f, getPlayerExactPos() + 0.25f);
            ball.setBallSkin();
            ball.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
            ball.gameObject.SetActive(true);

            yield return new WaitForSeconds(TIME_INTERVAL_BETWEEN_TWO_BALLS);
            remainingTime -= TIME_INTERVAL_BETWEEN_TWO_BALLS;
        }
        isFirstTimeShoot = true;
        playIdleAnim();
    }

    private float getPlayerExactPos()
    {
        // Example: with currentStage 2 and spaceBetweenStages 5, this gives the base z + 10.
        return basePositionOfPlayer.z + (GameManager.instance.currentStage * GameManager.instance.spaceBetweenStages);
    }

    public void characterChanged(int charIndex)
    {
        // An index outside the children leaves every character hidden.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
            if (i == charIndex)
            {
                transform.GetChild(i).gameObject.SetActive(true);
                transform.GetChild(i).GetComponent<CharacterOption>().PlayIdleAnim();
            }
        }
    }

    public void moveForward()
    {
        isFirstTimeShoot = true;
        BallPool.instance.deActiveAllBalls();
        if (PaintBallPool.instance != null)
        {
            PaintBallPool.instance.deActiveAllBalls();
        }
        playFlyAnim();
        // Kills running recoil tweens without completing them, so the flight can start from a
        // mid-recoil z.
        transform.DOKill(false);
        yTargetPosition = transform.position.y;
        zTargetPosition = transform.position.z + GameManager.instance.spaceBetweenStages;
        yMovingSpeed = 0;
        zMovingSpeed = 10;
        showLevelCompleted = false;
        isMovingOverCyclinder = true;
    }

    public void moveVeryForward()
    {
        isFirstTimeShoot = true;
        BallPool.instance.deActiveAllBalls();
        if (PaintBallPool.instance != null)
        {
            PaintBallPool.instance.deActiveAllBalls();
        }
        playFlyAnim();

        transform.DOKill(false);
        zTargetPosition = transform.position.z + 8f;
        yTargetPosition = transform.position.y + 3.2f;
        yMovingSpeed = 2;
        zMovingSpeed = 6.5f;
        showLevelCompleted = true;

        // The confetti plays at 0.4 s and the flight starts at 0.6 s; the camera does not follow
        // this flight because showLevelCompleted is set.
        Invoke("startFlying", 0.6f);
        Invoke("playKonfek", 0.4f);
    }

    private void startFlying()
    {
        isMovingOverCyclinder = true;
    }

    public void playKonfek()
    {
        particleSystem.gameObject.SetActive(true);
        particleSystem.Play();
    }

    void followCamera()
    {
        float cameraDis = 0;
        if (SettingsManager.instance != null)
        {
            cameraDis = SettingsManager.instance.cameraPlayerZDistance;
        }
        // Only the camera's z follows the player, offset by the settings distance or 0 when there
        // is no SettingsManager.
        this.cameraContainer.position = new Vector3(this.cameraContainer.position.x, cameraContainer.position.y, this.transform.position.z + cameraDis);
    }

    public void secondChanceUsed()
    {
        isFirstTimeShoot = true;
        playIdleAnim();
    }

    public void callForGameOver()
    {
        if(GameManager.instance.getCurrentBlockController() == null)
        {
            // Without a current block controller, the bonus reward falls back to 10 diamonds times
            // the multiplier.
            GameManager.instance.bonusLevelCompleted(10 * GameManager.instance.bonusMultiplier);
        }
        else
        {
            GameManager.instance.bonusLevelCompleted(GameManager.instance.getCurrentBlockController().bonusCircle.destroyedDiamondCount * GameManager.instance.bonusMultiplier);
        }
    }
}
