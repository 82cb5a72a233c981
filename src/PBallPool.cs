/*
 * Pools PBall objects for the chosen skin: ChangeSelectedSkin picks a prefab from ballPrefabs,
 * destroys every existing ball and instantiates 36 parked, inactive ones. getABall moves a ball
 * from the inactive to the active list and activates it, and aBallDestroyed reverses that move.
 * ballPrefab is set only in ChangeSelectedSkin, so that method has to run before getABall.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PBallPool : MonoBehaviour
{
    private GameObject ballPrefab;
    public List<PBall> inactiveBallList;
    public List<PBall> activeBallList;

    private int MAX_NUMBER_OF_BALL = 36;
    public static PBallPool instance;
    public List<GameObject> ballPrefabs;

    private void Awake()
    {
        instance = this;
        this.inactiveBallList = new List<PBall>();
        this.activeBallList = new List<PBall>();
    }

    public void ChangeSelectedSkin(int index)
    {
        this.ballPrefab = this.ballPrefabs[index];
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
        // Both lists are cleared only after the loops, so the indices stay valid while iterating.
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
            PBall pball = ballObject.GetComponent<PBall>();
            this.inactiveBallList.Add(pball);
        }
    }

    public PBall getABall()
    {
        if (this.inactiveBallList.Count > 0)
        {
            // Taking from the front while returns are appended at the back hands out the
            // longest-idle ball first.
            PBall pball = this.inactiveBallList[0];
            this.inactiveBallList.RemoveAt(0);
            this.activeBallList.Add(pball);
            pball.gameObject.SetActive(true);
            return pball;
        }
        // With none idle, a new ball joins the active list; once returned it stays in the pool, so
        // the pool can grow past 36.
        GameObject ballObject = UnityEngine.Object.Instantiate(this.ballPrefab);
        ballObject.transform.position = new Vector3(9999f, 9999f, 0f);
        ballObject.SetActive(false);
        PBall newBall = ballObject.GetComponent<PBall>();
        this.activeBallList.Add(newBall);
        newBall.gameObject.SetActive(true);
        return newBall;
    }

    public void aBallDestroyed(PBall b)
    {
        // A ball not in the active list, such as one already returned, is ignored.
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
        // Each call removes the first active ball; the counter caps the loop at 99 calls.
        while (this.activeBallList.Count > 0 && safety < 99)
        {
            safety++;
            this.aBallDestroyed(this.activeBallList[0]);
        }
    }
}
