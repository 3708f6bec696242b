/*
 * Static helpers that test the mouse-button and modifier bits in DragEventArgs.KeyState. Each one
 * masks a single bit and returns true when it is set, so several can be true at once.
 */
using System;
using System.Windows.Forms;

namespace WorldBuilderCS
{
	public class DragEventKeyState
	{
		/// <summary>
		/// Each member is one bit, so members combine; for example, Shift with the left button is
		/// 0x0005.
		/// </summary>
		[Flags]
		public enum Masks
		{
			LeftMouseButton		= 0x0001,
			RightMouseButton	= 0x0002,
			Shift				= 0x0004,
			Ctrl				= 0x0008,
			MiddleMouseButton	= 0x0010,
			Alt					= 0x0020,
		}
		/// <summary>
		/// A KeyState of 0x000C makes IsShift and IsCtrl true and all button checks false.
		/// </summary>
		public static bool IsLeftMouseButton( DragEventArgs e )	  { return			(0 != ( e.KeyState & (int)Masks.LeftMouseButton	));	}
		public static bool IsRightMouseButton( DragEventArgs e )  { return			(0 != ( e.KeyState & (int)Masks.RightMouseButton	));	}
		public static bool IsShift( DragEventArgs e )             { return			(0 != ( e.KeyState & (int)Masks.Shift			));	}
		public static bool IsCtrl( DragEventArgs e )			  { return			(0 != ( e.KeyState & (int)Masks.Ctrl				));	}
		public static bool IsMiddleMouseButton( DragEventArgs e ) { return			(0 != ( e.KeyState & (int)Masks.MiddleMouseButton	));	}
		public static bool IsAlt( DragEventArgs e )				  { return			(0 != ( e.KeyState & (int)Masks.Alt				));	}
	}
}
