public enum TournamentStateEnum
{
    IDLE,
    ONGOING,
    ENDING
}
