public enum ReactionEnum
{
    Neutral,
    Happy
}
