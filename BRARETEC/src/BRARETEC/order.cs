/*
 * Plain data holder: a command string, two further strings, a flag and two counters (defaults 0
 * and 10).
 */
using System.Security.Cryptography;
namespace BRARETEC
{
    public class order
    {
        public string strorder;
        public string strack;
        public string strackender;
        public bool isfworder = false;
        public int retrycount = 0;
        public int waitloops = 10;
    }
}
