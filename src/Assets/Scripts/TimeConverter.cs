namespace Assets.Scripts
{
    static class TimeConverter
    {
        /// <summary>
        /// Formats milliseconds as MM:SS:CC, e.g. 83456 gives "01:23:45"; minutes are not wrapped
        /// past 99.
        /// </summary>
        public static string ConvertMillisecondsToStopwatchString(int ms)
        {
            var minutes = (int)(ms / 1000f / 60f); //drop the decimal point
            var seconds = (int)((ms / 1000f) % 60f); //drop the full numbers
            // Fractional second; for 83456 this is about 0.456, truncated to 45 centiseconds.
            var milisec = (ms / 1000f) - (int)(ms / 1000f);
            var centiseconds = (int)(milisec * 100f);
            return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, centiseconds);
        }
    }
}
