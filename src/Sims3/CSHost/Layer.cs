/*
 * Extends the object manager's sync to head: after a successful base sync it also asks revision
 * control to sync newly added files under the world directory's subfolder named by
 * Constants.kPathVoyagerDirectory.
 */
#region Namespace Imports

using System.Text;
using System.IO;
using Sims3.CSHostWrap;
using Sims3.RevisionControl;

#endregion

namespace Sims3.CSHost
{
	public class Layer : ObjectManager
	{
		private Layer()
		{
		}

		public Layer(LayerWrap wrapObject, World worldObj)
			: base(wrapObject, worldObj)
		{
		}

		protected override bool SyncToHead()
		{
			bool success = base.SyncToHead();
			// If the base sync fails, nothing new is fetched and the false result is returned
			// unchanged.
			if (success)
			{
				// we may have new files to sync
				StringBuilder sb = new StringBuilder(mWorld.GetWorldDirectory());
				sb.Append(Path.DirectorySeparatorChar);
				sb.Append(Constants.kPathVoyagerDirectory);

				RCSControl.SyncNewlyAddedFiles(sb.ToString());
			}

			return success;
		}
	} // public class Layer : ObjectManager
} // Sims3.CSHost
