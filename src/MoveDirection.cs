/// <summary>
/// How a level row's platform slides; None is the default for rows that stay put.
/// </summary>
public enum MoveDirection
{
    None,
    Left,
    Right
}
