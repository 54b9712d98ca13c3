/// <summary>
/// Advances the table by the frame's delta time.
/// </summary>
public interface IGameTimer
{
    void Update(float delta);
}
