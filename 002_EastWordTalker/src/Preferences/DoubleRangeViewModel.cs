/*
 * Keeps a double within a minimum and maximum for a slider-style control, with a step size and an
 * input pattern, and raises change notification through the base view model whenever a stored
 * value actually changes. The constructor checks the arguments first. It then fills the bounds
 * before the value, so the clamping in the Value setter works against the final range.
 */
using East.WordTalker.Common;

namespace East.WordTalker.Preferences
{
    /// <summary>
    /// スライダーUIのプロパティ情報
    /// </summary>
    public class DoubleRangeViewModel : BaseViewModel
    {
        /// <summary>
        /// プロパティリスト
        /// </summary>
        double min;
        double max;
        double value;
        double tick;

        public DoubleRangeViewModel(double min, double max, double value, double tick = 1)
        {
            if (min > max) throw new System.ArgumentException("最大値は最小値よりも大きい値を指定してください。");
            if (min > value || value > max) throw new System.ArgumentException("値は最大値と最小値内に収めてください。");

            // Order matters here because the fields start at 0: with min 1, max 5 and value 3,
            // setting Value before Max would clamp 3 down to 0.
            Min = min;
            Max = max;
            Value = value;
            Tick = tick;
            RegexText = @"[\.0-9]*";
        }

        public double Min
        {
            get { return min; }
            set
            {
                // Changing Min or Max later does not re-clamp a Value already stored.
                if (min != value)
                {
                    min = value;
                    NotifyPropertyChanged(Reflection.GetCurrentMethodName());
                }
            }
        }
        public double Max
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
        public double Value
        {
            get { return this.value; }
            set
            {
                // The test uses the unclamped input: with Max 2 and 2 stored, setting 3.5 passes,
                // clamps back to 2 and still raises a notification.
                if (this.value != value)
                {
                    this.value = value;
                    if (this.value > Max) this.value = Max;
                    else if (this.value < Min) this.value = Min;
                    NotifyPropertyChanged(Reflection.GetCurrentMethodName());
                }
            }
        }
        public double Tick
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
