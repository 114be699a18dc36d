/// <summary>
/// Holds one reward with its action type, plus optional hero and equipment saves, each built from a
/// given one by SetHeroSave and SetEquipSave; heroskillid starts at 0 and UpCount at 1.
/// </summary>
public class RewardProcess
{
    public Reward rewarddata;
    public RewardActionType actiontype;
    public HeroSave herosave;
    public EquipSave equipsave;
    public int heroskillid = 0;
    public int UpCount = 1;//多个同类
    public RewardProcess(Reward _reward, RewardActionType _actiontype)
    {
        rewarddata = _reward;
        actiontype = _actiontype;
    }

    public void SetHeroSave(HeroSave _herosave)
    {
        herosave = new HeroSave(_herosave);
    }
    public void SetEquipSave(EquipSave _equipsave)
    {
        equipsave = new EquipSave(_equipsave);
    }
}
