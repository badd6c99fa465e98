namespace RECentral
{
    /// <summary>
    /// A time as the digits the time display shows (hhh:mm:ss).
    /// </summary>
    public class CUITime
    {
        public int HourHundreds;
        public int HourTens;
        public int HourUnits;
        public int MinuteTens;
        public int MinuteUnits;
        public int SecondTens;
        public int SecondUnits;
    }
}
