/*
 * Moves a pooled ball along +z at 15 units per second each time its owner calls MyUpdate. When a
 * step reaches the current block controller's explosion plane, it reports the collision to
 * GameManager and returns itself to the paint pool or the normal pool. setBallSkin resets per-shot
 * state and recolours the ball each time it is reused.
 */
using UnityEngine;


public class Ball : MonoBehaviour
{
    [HideInInspector]
    public bool isMarked;

    [HideInInspector]
    BallType ballType;
    bool hasDestroyedABlock;
    public Color ballColor = Color.white;
    bool hasTouchedGameOverControl;
    int bounceCount;
    float lifeTimer = 3;

    bool isHitSomething;

    [HideInInspector]
    public Rigidbody _rigidbody;

    Transform _transform;

    Material toBeUsedMaterial;

    public void Awake()
    {

        _rigidbody = GetComponent<Rigidbody>();
        _transform = GetComponent<Transform>();
    }

    public void setBallSkin()
    {
        hasTouchedGameOverControl = false;
        hasDestroyedABlock = false;
        isMarked = false;
        bounceCount = 0;
        lifeTimer = 3;
        ballColor = GameManager.instance.getBallColor();
        GetComponent<MeshRenderer>().material.color = ballColor;
    }

    public BallType GetBallType()
    {
        return ballType;
    }


    public void MyUpdate()
    {
        if (isHitSomething)
        {
            return;
        }
        float dif = Time.deltaTime;
        Vector3 p1 = _transform.position;
        Vector3 toMove = (p1 + new Vector3(0, 0, Time.deltaTime * 15));
        float divided = dif * 15;

        // With no current block controller, the ball stays where it is.
        if (GameManager.instance.getCurrentBlockController() == null)
        {
            return;
        }
        float explosionZ = GameManager.instance.getCurrentBlockController().explosionPosition.position.z;
        float remainingDiff = explosionZ - p1.z;


        if (toMove.z >= explosionZ)
        {
            // Turns the leftover distance into time to impact: with a deltaTime of 0.02 the step
            // is 0.3, so a remaining gap of 0.15 gives 0.15 / 0.3 × 0.02 = 0.01 seconds.
            float normalizedToCollisionDis = (remainingDiff / divided) * dif;
            // Fake golden balls skip the collision check but are still returned to a pool.
            if (ballType != BallType.FAKE_GOLDEN)
            {
                GameManager.instance.CheckForCollision(normalizedToCollisionDis, this, toMove);
            }
            if (GameManager.PaintMode && !GameManager.instance.isInBonusMode())
            {
                PaintBallPool.instance.aBallDestroyed(this);
            }
            else
            {
                BallPool.instance.aBallDestroyed(this);
            }



        }
        _transform.position = toMove;


    }

    public void setGolden(Material toBeUsedMaterial, bool isRealGolden)
    {
        if (isRealGolden)
        {
            ballType = BallType.REAL_GOLDEN;
        }
        else
        {
            ballType = BallType.FAKE_GOLDEN;
        }
    }

    public void setNormal()
    {
        ballType = BallType.NORMAL;
    }
}
