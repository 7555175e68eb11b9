using System.Windows;

namespace zalnomex.CallIt.Frontend.Extensions
{
	public static class WindowExtensions
	{

		#region Static methods

		public static void FitToScreen(this Window window)
		{ FitToScreen(window, null); }

		public static void FitToScreen(this Window window, Rect? preferredBounds)
		{
			if (preferredBounds != null)
			{
				if (preferredBounds.Value != Rect.Empty)
				{
					if (isPositionVisible(preferredBounds.Value))
					{
						window.WindowStartupLocation = WindowStartupLocation.Manual;
						window.Left = preferredBounds.Value.Left;
						window.Top = preferredBounds.Value.Top;
						window.Height = preferredBounds.Value.Height;
						window.Width = preferredBounds.Value.Width;
					}
				}
			}

			var screenBounds = getVisibleScreenBounds();
			if (window.Width > screenBounds.Width)
			{
				window.Left = 0;
				window.Width = screenBounds.Width;
			}

			if (window.Height > screenBounds.Height)
			{
				window.Top = 0;
				window.Height = screenBounds.Height;
			}
		}

		private static bool isPositionVisible(Rect bounds)
		{
			if (bounds.Left >= 0)
				if (bounds.Top >= 0)
					if (bounds.Height >= 0)
						return bounds.Width >= 0;

			return false;
		}

		private static System.Drawing.Rectangle getVisibleScreenBounds()
		{
			return System.Windows.Forms.SystemInformation.WorkingArea;
		}

		#endregion

	}
}
