// What getting a reward did (RewardProcess.actiontype).
public enum RewardActionType
{
    Get,
    GetNew,
    HeroUpStep,
    NewHeroSkill,
    EquipPieceCompose,
    EquipUpStep
}
