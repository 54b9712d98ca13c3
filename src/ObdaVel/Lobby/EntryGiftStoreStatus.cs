namespace ObdaVel.Lobby
{
    /// <summary>
    /// Where the gift store was opened from; the store system is the default.
    /// </summary>
    public enum EntryGiftStoreStatus
    {
        Entry_StoreSystem,
        Entry_MySelf_Lobby,
        Entry_MySelf_Table,
        Entry_FriendSystem,
        Entry_OtherPlayer_Table,
    }
}
