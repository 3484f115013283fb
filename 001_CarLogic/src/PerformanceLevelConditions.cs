/*
 * Describes one performance level as four integer ranges, for CPU core count, CPU frequency,
 * memory size and screen width, and tests device figures against them. Satisfied returns true only
 * when every range accepts its value. A negative bound leaves that side of its range open.
 * CompareTo orders by level descending, so sorting puts the highest level first.
 */
using System;

public class PerformanceLevelConditions : IComparable
{
    #region Private Member

    /// <summary>
    /// Inclusive integer range in which a negative Min or Max means no limit on that side.
    /// </summary>
    private class IntRange
    {
        public IntRange()
        {
            _min = 0;
            _max = 0;
        }

        public IntRange(int min, int max)
        {
            _min = min;
            _max = max;
        }

        public int Min
        {
            set { _min = value; }
            get { return _min; }
        }

        public int Max
        {
            set { _max = value; }
            get { return _max; }
        }

        public bool IsInRange(int val)
        {
            // For example, (2, 8) accepts 2 through 8, (-1, 8) accepts anything up to 8, (2, -1)
            // accepts 2 and above, and (-1, -1) accepts every value.
            if (_min >= 0 && _max >= 0) return (val >= _min && val <= _max);
            else if (_min < 0 && _max >= 0) return (val <= _max);
            else if (_min >= 0 && _max < 0) return (val >= _min);
            else if (_min < 0 && _max < 0) return true; // (-10, -1) always true

            return false;
        }

        private int _min;
        private int _max;
    }

    #endregion

    #region Interface

    public PerformanceLevelConditions(int level, int cpuCoreMin, int cpuCoreMax, int cpuFreqMin, int cpuFreqMax,
        int memoryMin, int memoryMax, int widthMin, int widthMax)
    {
        // The ranges are created before the setters run because the setters write into them.
        _cpuCore = new IntRange();
        _cpuFrequency = new IntRange();
        _memorySize = new IntRange();
        _resolutionWidth = new IntRange();

        SetLevel(level);
        SetCpuCore(cpuCoreMin, cpuCoreMax);
        SetCpuFrequency(cpuFreqMin, cpuFreqMax);
        SetMemorySize(memoryMin, memoryMax);
        SetResolutionWidth(widthMin, widthMax);
    }

    public PerformanceLevelConditions()
    {
        _cpuCore = new IntRange();
        _cpuFrequency = new IntRange();
        _memorySize = new IntRange();
        _resolutionWidth = new IntRange();

        // With every bound at 0, Satisfied accepts only a device reporting 0 for all four values.
        SetLevel(0);
        SetCpuCore(0, 0);
        SetCpuFrequency(0, 0);
        SetMemorySize(0, 0);
        SetResolutionWidth(0, 0);
    }

    /// <summary>
    /// For example, level 3 against level 1: 3.CompareTo(1) is 1, negated to -1, so level 3 sorts
    /// first. obj must be a PerformanceLevelConditions; otherwise the as cast yields null and
    /// reading its level throws.
    /// </summary>
    public int CompareTo(object obj) // reverse level order when comparing
    {
        PerformanceLevelConditions cond = obj as PerformanceLevelConditions;
        return (-1 * _level.CompareTo(cond._level));
    }

    public void SetLevel(int level)
    {
        _level = level;
    }

    public int GetLevel()
    {
        return _level;
    }

    public void SetCpuCore(int min, int max)
    {
        _cpuCore.Min = min;
        _cpuCore.Max = max;
    }

    public void SetCpuFrequency(int min, int max)
    {
        _cpuFrequency.Min = min;
        _cpuFrequency.Max = max;
    }

    public void SetMemorySize(int min, int max)
    {
        _memorySize.Min = min;
        _memorySize.Max = max;
    }

    public void SetResolutionWidth(int min, int max)
    {
        _resolutionWidth.Min = min;
        _resolutionWidth.Max = max;
    }

    public bool Satisfied(int coreCount, int cpuFreq, int memorySize, int resolutionWidth)
    {
        bool satisfied = true;
        // &= does not short-circuit, so all four ranges are always checked, and any one failure
        // makes the result false.
        satisfied &= _cpuCore.IsInRange(coreCount);
        satisfied &= _cpuFrequency.IsInRange(cpuFreq);
        satisfied &= _memorySize.IsInRange(memorySize);
        satisfied &= _resolutionWidth.IsInRange(resolutionWidth);

        return satisfied;
    }

    #endregion

    #region Private Member

    private int _level;
    private IntRange _cpuCore;
    private IntRange _cpuFrequency;
    private IntRange _memorySize;
    private IntRange _resolutionWidth;

    #endregion
}
