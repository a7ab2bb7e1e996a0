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
            var minutes = ms / 60000; //drop the decimal point
            var seconds = ms / 1000 % 60; //drop the full numbers
            // Milliseconds past the second; for 83456 this is 456, truncated to 45 centiseconds.
            var milisec = ms % 1000;
            var centiseconds = milisec / 10;
            return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, centiseconds);
        }
    }
}
