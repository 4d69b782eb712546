// Stand-in for the SourceChord.Lighty package, which NuGet here does not serve: only the members
// that TimeRec calls. The content is shown in a borderless modal window over its owner.
using System.Windows;

namespace SourceChord.Lighty
{
    public static class LightBox
    {
        /// <summary>
        /// Shows the content modally over the owner window until the content is closed.
        /// </summary>
        public static void ShowDialog(Window owner, FrameworkElement content)
        {
            var box = new Window
            {
                Owner = owner,
                Content = content,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
            };
            box.ShowDialog();
        }

        /// <summary>
        /// Closes the dialog that shows this content.
        /// </summary>
        public static void Close(this FrameworkElement content)
        {
            Window.GetWindow(content)?.Close();
        }
    }
}
