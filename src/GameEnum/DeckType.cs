namespace GameEnum
{
    /// <summary>
    /// DECK1 is 0: a deck's number is its index, shown plus one.
    /// </summary>
    public enum DeckType
    {
        DECK1,
        DECK2,
        DECK3,
        DECK4,
        DECK5,
        DECK6,
        DECK7,
        DECK8,
        DECK9,
        DECK10,
    }
}
