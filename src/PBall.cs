/*
 * Moves a pooled physics ball: GiveForce places and launches it, Update handles ground contact,
 * and the ball hands itself back to PBallPool.instance after its lifetime, one second after
 * landing outside the x band of ±0.12, or on its sixth contact inside that band. bounceCount and
 * willKill hold per-flight state that OnEnable clears, so a ball reused from the pool starts
 * fresh.
 */
using System;
using UnityEngine;

public class PBall : MonoBehaviour
{
    private Rigidbody _rigidbody;
    private Vector3 bounceForce;
    private int bounceCount;
    private bool willKill;

    private void Awake()
    {
        this._rigidbody = base.GetComponent<Rigidbody>();
        this.bounceCount = 0;
    }

    public void GiveForce(Vector3 startPosition, Vector3 force, float lifeTime)
    {
        base.transform.position = startPosition;
        // Fetched again in case this runs while the field is still unset.
        if (this._rigidbody == null)
        {
            this._rigidbody = base.GetComponent<Rigidbody>();
        }
        this._rigidbody.AddForce(force);
        base.Invoke("Kill", lifeTime);
    }

    private void Kill()
    {
        // aBallDestroyed disables the object, which runs OnDisable and cancels any Kill still
        // pending.
        PBallPool.instance.aBallDestroyed(this);
    }

    private void OnEnable()
    {
        this.bounceCount = 0;
        this.willKill = false;
    }

    private void OnDisable()
    {
        // A reused ball then starts only with the force from GiveForce, and no Kill left from
        // this flight returns it early.
        this._rigidbody.velocity = Vector3.zero;
        base.CancelInvoke("Kill");
    }

    private void Update()
    {
        // Set once the ball lands outside the band; without it every later frame below 0.25 would
        // schedule another Kill.
        if (this.willKill)
        {
            return;
        }
        Vector3 position = base.transform.position;
        if (position.y <= 0.25f)
        {
            if (position.x > 0.12f || position.x < -0.12f)
            {
                this.willKill = true;
                base.Invoke("Kill", 1f);
            }
            else
            {
                // bounceCount reaches 5 after the fifth bounce, so the sixth contact returns the
                // ball at once.
                if (this.bounceCount >= 5)
                {
                    PBallPool.instance.aBallDestroyed(this);
                    return;
                }
                // Lifting it just above 0.25 keeps the same contact from counting again on the
                // next frame.
                base.transform.position = new Vector3(position.x, 0.251f, position.z);
                this._rigidbody.AddForce(new Vector3(0f, 4f, 0f), ForceMode.Impulse);
                this.bounceCount++;
                if (this.bounceCount == 3)
                {
                    // The integer Range excludes its maximum, so side is 1 or 2, giving a 0.75 to
                    // 1.25 sideways impulse to the right or to the left.
                    int side = UnityEngine.Random.Range(1, 3);
                    if (side == 1)
                    {
                        this.bounceForce = new Vector3(UnityEngine.Random.Range(0.75f, 1.25f), 0f, 0f);
                    }
                    else
                    {
                        this.bounceForce = new Vector3(-UnityEngine.Random.Range(0.75f, 1.25f), 0f, 0f);
                    }
                    this._rigidbody.AddForce(this.bounceForce, ForceMode.Impulse);
                }
            }
        }
    }
}
