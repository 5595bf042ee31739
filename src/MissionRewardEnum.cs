public enum MissionRewardEnum
{
    Money
}
