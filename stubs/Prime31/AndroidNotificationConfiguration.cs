// Stand-in for Prime31 Etcetera's AndroidNotificationConfiguration (Prime31): what a local notification shows and when.
namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string tickerText;

        /// <summary>The id of a notification this one cancels when it fires; -1 for none.</summary>
        public int cancelsNotificationId = -1;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
            this.title = title;
            this.subtitle = subtitle;
            this.tickerText = tickerText;
        }
    }
}
