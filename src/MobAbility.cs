/// <summary>
/// One enemy ability from the MobAbility table: display names per language and the scale
/// factors applied to hit chance, defence and damage.
/// </summary>
public class MobAbility
{
    public string currentName;
    public string currentNameKor;
    public string currentNameJpn;
    public float atkTransVal;
    public float defTransVal;
    public float dmgTransVal;
}
