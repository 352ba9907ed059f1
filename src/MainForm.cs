using System.Windows.Forms;
using SampleImageGenerator.Controls;
using SampleImageGenerator.Core;

namespace SampleImageGenerator
{
    /// <summary>
    /// Main window: one engine, shared by the batch and picture controls.
    /// </summary>
    internal class MainForm : Form
    {
        public MainForm()
        {
            Text = "Sample Image Generator";
            Width = 1000;
            Height = 700;

            var engine = new Engine();
            var pictures = new PicturesControl { Dock = DockStyle.Fill, Engine = engine };
            var batch = new BatchControl { Dock = DockStyle.Top, Engine = engine };

            // The control docked last is laid out first, so the batch row takes the top.
            Controls.Add(pictures);
            Controls.Add(batch);
        }
    }
}
