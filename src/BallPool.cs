/*
 * Keeps a pool of ball objects for the selected skin. ChangeSelectedSkin destroys every existing
 * ball and pre-builds 30 inactive ones, getABall hands them out and creates more when none remain,
 * and aBallDestroyed deactivates and returns them. ChangeSelectedSkin must run before getABall,
 * since ballPrefab is unset until then.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallPool : MonoBehaviour
{
    private GameObject ballPrefab;
    public List<Ball> inactiveBallList;
    public List<Ball> activeBallList;
    public static BallPool instance;
    public List<GameObject> ballPrefabs;
    int MAX_NUMBER_OF_BALL = 30;

    private void Awake()
    {
        instance = this;
        inactiveBallList = new List<Ball>();
        activeBallList = new List<Ball>();
    }

    public void ChangeSelectedSkin(int index)
    {
        ballPrefab = ballPrefabs[index];
        RemoveOldBalls();
        SetupPool();
    }

    void RemoveOldBalls()
    {
        for (int i = 0; i < inactiveBallList.Count; i++)
        {
            Destroy(inactiveBallList[i].gameObject);
        }

        for (int i = 0; i < activeBallList.Count; i++)
        {
            Destroy(activeBallList[i].gameObject);
        }

        inactiveBallList.Clear();
        activeBallList.Clear();
    }

    void SetupPool()
    {
        for (int i = 0; i < MAX_NUMBER_OF_BALL; i++)
        {
            GameObject ball_go = Instantiate(ballPrefab);
            // New balls are parked far off screen and inactive, and getABall returns them still
            // inactive, so the caller activates and places them.
            ball_go.transform.position = new Vector3(9999, 9999, 0);
            ball_go.SetActive(false);
            Ball ball_go_ball = ball_go.GetComponent<Ball>();
            ball_go_ball.isMarked = false;
            ball_go_ball.setNormal();
            inactiveBallList.Add(ball_go_ball);
        }
    }

    public Ball getABall()
    {
        if (inactiveBallList.Count > 0)
        {
            Ball ball = inactiveBallList[0];
            inactiveBallList.RemoveAt(0);
            activeBallList.Add(ball);
            return ball;
        }

        GameObject ball_go = Instantiate(ballPrefab);
        ball_go.transform.position = new Vector3(9999, 9999, 0);
        ball_go.SetActive(false);
        Ball ball_go_ball = ball_go.GetComponent<Ball>();
        ball_go_ball.isMarked = false;
        ball_go_ball.setNormal();
        activeBallList.Add(ball_go_ball);
        return ball_go_ball;
    }

    public void aBallDestroyed(Ball b)
    {
        // Balls not in the active list are ignored, so returning the same ball twice has no
        // effect.
        if (activeBallList.Contains(b))
        {
            b.gameObject.SetActive(false);
            activeBallList.Remove(b);
            inactiveBallList.Add(b);
        }
    }

    public void deActiveAllBalls()
    {
        int safety = 0;
        // Each pass returns one ball, and safety caps the loop at 99 passes, so with more than 99
        // active balls some stay active.
        while (activeBallList.Count > 0 && safety < 99)
        {
            safety++;
            aBallDestroyed(activeBallList[0]);
        }
    }

}
