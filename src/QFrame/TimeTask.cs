namespace QFrame
{
    public delegate void TimeTaskDelegate();

    /// <summary>
    /// One timer of TimeManager: TimeDelay counts down to the call; TimeDelayOnly keeps the
    /// original delay that a repeating task starts again from.
    /// </summary>
    public class TimeTask
    {
        public string timeName;
        public float TimeDelay;
        public float TimeDelayOnly;
        public bool Repeat;
        public TimeTaskDelegate timeTaskCallBack;

        public TimeTask(string timeName, float timeDelay, bool repeat, TimeTaskDelegate timeTaskCallBack)
        {
            this.timeName = timeName;
            TimeDelay = timeDelay;
            TimeDelayOnly = timeDelay;
            Repeat = repeat;
            this.timeTaskCallBack = timeTaskCallBack;
        }
    }
}
