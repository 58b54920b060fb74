/*
 * Gives the Main form one shared log4net logger named after its type.
 */
using System.Reflection;
using System.Windows.Forms;
using log4net;

namespace TELTELIN.Sync.App
{
    public partial class Main : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
