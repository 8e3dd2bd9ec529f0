/*
 * Holds three public static strings, one copy per process, each initially empty.
 */
namespace page
{
    public class GlobalParams
    {
        public GlobalParams()
        {

        }

        public static string DpName = "";
        public static string zh = "";
        public static string mima = "";
    }
}
