/*
 * Declares the store for the diamond-winner screen: its main data, an icon URL, a token count kept
 * per DiamondMainItemType, an already-collected count, and room-level lookups. These include a
 * mapping from a ulong blind to an int number of tokens to add.
 */
using ObdaVel.DiamondWinner;

/// <summary>
/// The diamond winner's levels, tokens and icon (implemented by DiamondWinnerMainModel).
/// </summary>
public interface IDiamondWinnerMainModel
{
    DiamondMainItemType m_itemType { get; set; }
    bool HasDiamonWinner { get; set; }
    void SetMainDatas(DiamondWinnerMainData datas);
    DiamondWinnerMainData GetMainDatas();
    void SetDiamondIconUrl(string url);
    string GetDiamondIConUrl();
    RoomLevelData GetCurRoomLevelData();
    void SetDiamondNumByItemType(ulong num, DiamondMainItemType itemType);
    ulong GetDiamondNumByItemType(DiamondMainItemType itemType);
    int GetAddDiamondNumByBlind(ulong blind);
    int GetTableCurRoomLevel();
    void SetAlreadyGetDiamondNum(int num);
}
