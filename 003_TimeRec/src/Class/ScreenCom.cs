namespace TimeRec.Class
{
    /// <summary>
    /// Static class, like PreScreenCom: one copy shared by the whole process. The start loads it
    /// from the settings table.
    /// </summary>
    public static class ScreenCom
    {
        //直行時の出社時刻
        private static string _sWork = null; //sWork ("HH:mm")

        public static string sWork //直行時の出社時刻
        {
            get { return _sWork; }
            set { _sWork = value; }
        }
    }
}
