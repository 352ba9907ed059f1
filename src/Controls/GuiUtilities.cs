/*
 * Shows an exception's message to the user in a modal error dialog box.
 */
using System;
using System.Windows.Forms;

namespace SampleImageGenerator.Controls
{
	static class GuiUtilities
	{
		public static void HandleException(Exception ex)
		{
			MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
