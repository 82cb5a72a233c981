/// <summary>
/// Contract to start and stop a perfect mode and report whether the player can shoot or be killed.
/// </summary>
interface IPerfectMode
{
    void doPerfect();
    void stopPerfect();
    bool canPlayerShoot();
    bool canPlayerBeKilled();
    void afterStopPerfect();
}
