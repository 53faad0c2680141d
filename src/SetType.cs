/// <summary>
/// How a new value of a trophy statistic combines with the stored one.
/// </summary>
public enum SetType
{
    Add,
    Replace,
    ReplaceIfGreater
}
