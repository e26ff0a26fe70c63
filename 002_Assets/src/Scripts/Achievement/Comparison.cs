/// <summary>
/// Comparisons of a level with a target level, as the conditions of group achievements use them.
/// </summary>
static class Comparison
{
    internal enum Operator
    {
        Equal,
        NotEqual,
        Less,
        LessOrEqual,
        Greater,
        GreaterOrEqual,
    }

    /// <summary>
    /// value is the left operand, so Less means value &lt; target. Any other operator,
    /// GreaterOrEqual included, falls to the default, &gt;=.
    /// </summary>
    internal static bool StaticCompare(int value, Operator comparison, int target)
    {
        switch (comparison)
        {
            case Operator.Equal:
                return value == target;
            case Operator.NotEqual:
                return value != target;
            case Operator.Less:
                return value < target;
            case Operator.LessOrEqual:
                return value <= target;
            case Operator.Greater:
                return value > target;
            default:
                return value >= target;
        }
    }
}
