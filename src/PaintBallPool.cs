/*
 * Pools Ball objects the same way as PBallPool, with ten built up front from the public ballPrefab
 * field. Each new ball has isMarked cleared and setNormal called before it enters the pool. Unlike
 * PBallPool, getABall leaves the object inactive, so activating it falls to the caller, while
 * aBallDestroyed deactivates it on return.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PaintBallPool : MonoBehaviour
{
    public GameObject ballPrefab;
    public List<Ball> inactiveBallList;
    public List<Ball> activeBallList;

    private int MAX_NUMBER_OF_BALL = 10;
    public static PaintBallPool instance;

    private void Awake()
    {
        instance = this;
        this.inactiveBallList = new List<Ball>();
        this.activeBallList = new List<Ball>();
    }

    public void ChangeSelectedSkin(int index)
    {
        // index is not used; the pool is rebuilt from the same ballPrefab.
        this.RemoveOldBalls();
        this.SetupPool();
    }

    private void RemoveOldBalls()
    {
        for (int i = 0; i < this.inactiveBallList.Count; i++)
        {
            UnityEngine.Object.Destroy(this.inactiveBallList[i].gameObject);
        }
        for (int j = 0; j < this.activeBallList.Count; j++)
        {
            UnityEngine.Object.Destroy(this.activeBallList[j].gameObject);
        }
        this.inactiveBallList.Clear();
        this.activeBallList.Clear();
    }

    private void SetupPool()
    {
        for (int i = 0; i < this.MAX_NUMBER_OF_BALL; i++)
        {
            GameObject ballObject = UnityEngine.Object.Instantiate(this.ballPrefab);
            ballObject.transform.position = new Vector3(9999f, 9999f, 0f);
            ballObject.SetActive(false);
            Ball ball = ballObject.GetComponent<Ball>();
            ball.isMarked = false;
            ball.setNormal();
            this.inactiveBallList.Add(ball);
        }
    }

    public Ball getABall()
    {
        if (this.inactiveBallList.Count > 0)
        {
            // Front-first takeout with returns appended at the back gives out the longest-idle
            // ball first.
            Ball ball = this.inactiveBallList[0];
            this.inactiveBallList.RemoveAt(0);
            this.activeBallList.Add(ball);
            return ball;
        }
        
        Debug.Log("buraya gelmesiiiiiiiiiiiiiiiiiiiiiin");
        // Growth path: the extra ball is set up like the pooled ones and stays in the pool after
        // it is returned.
        GameObject ballObject = UnityEngine.Object.Instantiate(this.ballPrefab);
        ballObject.transform.position = new Vector3(9999f, 9999f, 0f);
        ballObject.SetActive(false);
        Ball newBall = ballObject.GetComponent<Ball>();
        newBall.isMarked = false;
        newBall.setNormal();
        this.activeBallList.Add(newBall);
        return newBall;
    }

    public void aBallDestroyed(Ball b)
    {
        // Returning a ball that is not active, such as one returned twice, does nothing.
        if (this.activeBallList.Contains(b))
        {
            b.gameObject.SetActive(false);
            this.activeBallList.Remove(b);
            this.inactiveBallList.Add(b);
        }
    }

    public void deActiveAllBalls()
    {
        int safety = 0;
        // At most 99 balls are returned per call.
        while (this.activeBallList.Count > 0 && safety < 99)
        {
            safety++;
            this.aBallDestroyed(this.activeBallList[0]);
        }
    }
}
