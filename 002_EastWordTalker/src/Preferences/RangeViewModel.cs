/*
 * Keeps an integer within a minimum and maximum for a slider-style control, with a step size and
 * an input pattern, and raises change notification through the base view model when a stored value
 * actually changes. As in the double version, the constructor validates first. It then sets the
 * bounds before the value, so the Value setter clamps against the final range.
 */
using East.WordTalker.Common;

namespace East.WordTalker.Preferences
{
    /// <summary>
    /// スライダーUIのプロパティ情報
    /// </summary>
    public class RangeViewModel : BaseViewModel
    {
        /// <summary>
        /// プロパティリスト
        /// </summary>
        int min;
        int max;
        int value;
        int tick;

        /// <summary>
        /// An out-of-range value throws ArgumentException here instead of being clamped; min equal
        /// to max is allowed.
        /// </summary>
        public RangeViewModel(int min, int max, int value, int tick = 1)
        {
            if (min > max) throw new System.ArgumentException("最大値は最小値よりも大きい値を指定してください。");
            if (min > value || value > max) throw new System.ArgumentException("値は最大値と最小値内に収めてください。");

            Min = min;
            Max = max;
            Value = value;
            Tick = tick;
            // The pattern takes an optional leading minus and at least one digit, unlike the
            // double pattern.
            RegexText = @"\-?[0-9]+";
        }

        public int Min
        {
            get { return min; }
            set
            {
                if (min != value)
                {
                    min = value;
                    NotifyPropertyChanged(Reflection.GetCurrentMethodName());
                }
            }
        }
        public int Max
        {
            get { return max; }
            set
            {
                if (max != value)
                {
                    max = value;
                    NotifyPropertyChanged(Reflection.GetCurrentMethodName());
                }
            }
        }
        public int Value
        {
            get { return this.value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    // Clamping follows the change test: with Min 0 and Max 100, setting 150 stores
                    // 100.
                    if (this.value > Max) this.value = Max;
                    else if (this.value < Min) this.value = Min;
                    NotifyPropertyChanged(Reflection.GetCurrentMethodName());
                }
            }
        }
        public int Tick
        {
            get { return tick; }
            set
            {
                if (tick != value)
                {
                    tick = value;
                    NotifyPropertyChanged(Reflection.GetCurrentMethodName());
                }
            }
        }
        public string RegexText { get; set; }
    }
}
