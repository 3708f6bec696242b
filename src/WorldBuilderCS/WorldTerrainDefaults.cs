/*
 * Lists the two default terrain types, Lush and Desert, with the explicit values zero and one.
 */
using Sims3.CSHost;
using Sims3.SimIFace;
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
