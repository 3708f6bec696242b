using System;
using WorldBuilderCS.WorldHost;
using Sims3.SimIFace;

namespace Sims3.CSHost
{
    /// <summary>
    /// Handler for object manager edit notifications.
    /// </summary>
    public delegate void ObjectMgrEditedHandler(object sender, EventArgs e);
}
