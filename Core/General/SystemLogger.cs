namespace General
{
    //Class is used to hold a system wide logging object.
    public class SystemLogger
    {
        /// <summary>
        /// This is null until assigned, so set it before logging.
        /// </summary>
        public static ILoggerInterface Logger; 

        public SystemLogger()
        {
        }
    }
}
