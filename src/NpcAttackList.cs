/// <summary>
/// One queued enemy attack. Enemy adds it with isAttack false and sets isAttack when the attack
/// has finished, so GameSystem can run the queue in order.
/// </summary>
public class NpcAttackList
{
    public int enemyNum;
    public bool isAttack;
}
