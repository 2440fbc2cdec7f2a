/*
 * Sequential layout keeps the four int edges in declared order, left, top, right, bottom, which
 * native code sees through interop.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.Core.Specific.Windows7
{
	#region Structs
	[StructLayout(LayoutKind.Sequential)]
	struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;

		public RECT(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}
	}
	#endregion
}
