/// <summary>
/// Shows and hides the table's posting tips (implemented by MyPostingTipsContorller).
/// </summary>
public interface IMyPostingTipsContorller
{
    void Init();
}
