using Sims3.CSHost;
using Sims3.SimIFace;
using Sims3.SimIFace.CAS;
using Sims3.SimIFace.Enums;
using Sims3.SimIFace.EQ;
using Sims3.SimIFace.SacsQuery;
using System.Windows.Forms;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters.Binary;
using WorldBuilderCS.Forms.Internal;
using Sims3.SimIFace.CustomContent;
using System.Drawing.Imaging;

namespace WorldBuilderCS
{
    public enum WorldTerrainDefaults	// 2 default terrain types
    {
        Lush = 0,
        Desert = 1
    }
}
