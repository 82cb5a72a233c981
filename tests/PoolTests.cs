using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class PoolTests : GameTest
{
    [Theory]
    [InlineData("BallPool", 30)]
    [InlineData("PBallPool", 36)]
    [InlineData("PaintBallPool", 10)]
    public void Pool_grows_when_empty_reuses_returned_balls_and_ignores_a_second_return(string pool, int size)
    {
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

    static void Check<T>(int size, Func<T> get, Action<T> give, List<T> inactive, List<T> active) where T : class
    {
        Assert.Equal(size, inactive.Count);
        List<T> taken = Enumerable.Range(0, size + 1).Select(_ => get()).ToList();
        Assert.Equal(size + 1, taken.Where(b => b != null).Distinct().Count());
        Assert.Empty(inactive);
        give(taken[0]);
        give(taken[0]);
        Assert.Single(inactive);
        Assert.Equal(size, active.Count);
        Assert.Same(taken[0], get());
    }
}
