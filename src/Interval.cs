/// <summary>
/// A closed integer range from Min to Max, both ends included, that can be shifted by a fixed step.
/// </summary>
public class Interval
{
    private int m_min;
    private int m_max = 1;
    private int m_step = 1;

    public Interval(int min, int max, int step)
    {
        // The step is forced to at least 1, so a shift always moves the range.
        if (step <= 0)
        {
            step = 1;
        }

        m_step = step;

        // An empty or inverted range is widened to one step. For example, (5, 3, step 2) becomes
        // (5 to 7).
        if (min >= max)
        {
            max = min + step;
        }

        m_min = min;
        m_max = max;
    }

    public int Min
    {
        get
        {
            return m_min;
        }
    }

    public int Max
    {
        get
        {
            return m_max;
        }
    }

    /// <summary>
    /// Check is specified number inside this interval or not
    /// </summary>
    /// <param name="num">Number.</param>
    public bool InInterval(int num)
    {
        return num <= m_max && num >= m_min;
    }

    /// <summary>
    /// Check is specified num on right side of this interval
    /// </summary>
    /// <param name="num"></param>
    public bool OnRightSide(int num)
    {
        return num > m_max;
    }
    /// <summary>
    /// Check is specified num on left to this interval
    /// </summary>
    /// <param name="num"></param>
    public bool OnLeftSide(int num)
    {
        return num < m_min;
    }

    /// <summary>
    /// Gets this interval size
    /// </summary>
    public int Size
    {
        get
        {
            // Both ends count, so (2 to 5) has size 4.
            return Max - Min + 1;
        }
    }

    public override string ToString()
    {
        return "(" + Min + " to " + Max + ")";
    }

    /// <summary>
    /// ++ and -- change this instance in place and return it, so every holder of the reference sees
    /// the shift. + and - build a new interval instead.
    /// </summary>
    public static Interval operator ++(Interval interv)
    {
        interv.m_min += interv.m_step;
        interv.m_max += interv.m_step;

        return interv;
    }

    public static Interval operator --(Interval interv)
    {
        interv.m_min -= interv.m_step;
        interv.m_max -= interv.m_step;

        return interv;
    }

    public static Interval operator +(Interval interv, int num)
    {
        // Shifts by num whole steps. For example, (0 to 4) with step 2, plus 3, gives (6 to 10).
        return new Interval(interv.m_min + (num * interv.m_step), interv.m_max + (num * interv.m_step), interv.m_step);
    }

    public static Interval operator -(Interval interv, int num)
    {
        return new Interval(interv.m_min - (num * interv.m_step), interv.m_max - (num * interv.m_step), interv.m_step);
    }
}
