/*
 * Checks three ball pools of 30, 36 and 10 balls. Each one creates a new ball when none is left,
 * hands a returned ball out next and ignores a ball returned twice. A reused force ball keeps only
 * its new timing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class PoolTests : GameTest
{
    [Theory]
    [InlineData("BallPool", 30)]
    [InlineData("PBallPool", 36)]
    [InlineData("PaintBallPool", 10)]
    public void Pool_grows_when_empty_reuses_returned_balls_and_ignores_a_second_return(string pool, int size)
    {
        // Paint mode is switched on before launch only when the paint pool is tested.
        FirebaseController.PaintModeActive = pool == "PaintBallPool";
        LaunchToReady();
        switch (pool)
        {
            case "BallPool":
                Check(size, BallPool.instance.getABall, BallPool.instance.aBallDestroyed, BallPool.instance.inactiveBallList, BallPool.instance.activeBallList);
                break;
            case "PBallPool":
                Check(size, PBallPool.instance.getABall, PBallPool.instance.aBallDestroyed, PBallPool.instance.inactiveBallList, PBallPool.instance.activeBallList);
                break;
            default:
                Check(size, PaintBallPool.instance.getABall, PaintBallPool.instance.aBallDestroyed, PaintBallPool.instance.inactiveBallList, PaintBallPool.instance.activeBallList);
                break;
        }
    }

    [Fact]
    public void A_force_ball_returned_early_and_reused_keeps_its_new_lifetime()
    {
        LaunchToReady();
        PBallPool pool = PBallPool.instance;
        PBall ball = pool.getABall();
        ball.GiveForce(new Vector3(1, 0.3f, 0), Vector3.zero, 3);
        Commands.Wait(1.5f);
        Assert.False(ball.gameObject.activeSelf);
        for (int i = 0; i < 35; i++)
        {
            pool.getABall();
        }
        // The first ball went inactive after 1.5 s and returned behind the other 35 balls of the
        // 36-ball pool, so it comes out on the 37th take.
        Assert.Same(ball, pool.getABall());
        ball.GiveForce(new Vector3(0, 100, 0), Vector3.zero, 3);
        Commands.Wait(2);
        // This check runs 3.5 s after the first GiveForce but only 2 s after the second, so the
        // earlier timing no longer hides the ball.
        Assert.True(ball.gameObject.activeSelf);
    }

    static void Check<T>(int size, Func<T> get, Action<T> give, List<T> inactive, List<T> active) where T : class
    {
        Assert.Equal(size, inactive.Count);
        List<T> taken = Enumerable.Range(0, size + 1).Select(_ => get()).ToList();
        Assert.Equal(size + 1, taken.Where(b => b != null).Distinct().Count());
        Assert.Empty(inactive);
        give(taken[0]);
        give(taken[0]);
        Assert.Single(inactive);
        // Of size + 1 balls taken, one is back, so size stay active; the repeated return changes
        // neither list.
        Assert.Equal(size, active.Count);
        Assert.Same(taken[0], get());
    }
}
