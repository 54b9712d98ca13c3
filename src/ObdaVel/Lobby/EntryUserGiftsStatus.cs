namespace ObdaVel.Lobby
{
    /// <summary>
    /// Where the user's own gifts were opened from.
    /// </summary>
    public enum EntryUserGiftsStatus
    {
        Entry_PersonalCenter,
        Entry_MySelf_Table,
    }
}
