/*
 * Keeps a growing list of every image the engine generates, together with its definition text, and
 * shows the picture and definition of the entry selected in the list box. The Render button sends
 * the text box content, edited or not, back to the engine. The image that results arrives through
 * ImageGenerated like any other and is appended as a new entry, leaving earlier entries unchanged.
 * Render is disabled while the engine is busy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SampleImageGenerator.Core;
using SampleImageGenerator.Core.Events;

namespace SampleImageGenerator.Controls
{
    /// <summary>
    /// Lists the generated pictures; shows the selected one with its definition, which the user may
    /// edit and render again.
    /// </summary>
    internal class PicturesControl : EngineListenerControl
    {
        private readonly ListBox m_list = new ListBox { Dock = DockStyle.Left, Width = 150 };
        private readonly PictureBox m_picture = new PictureBox { SizeMode = PictureBoxSizeMode.AutoSize };
        private readonly TextBox m_definition = new TextBox {
            Dock = DockStyle.Right, Width = 400, Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false };
        private readonly Button m_render = new Button { Text = "Render", Dock = DockStyle.Bottom };
        /// <summary>
        /// m_images, m_definitions and the list box items are parallel: entry i of each belongs to
        /// the same image. This holds because all three are appended together in one Invoke and
        /// never removed.
        /// </summary>
        private readonly List<Image> m_images = new List<Image>();
        private readonly List<string> m_definitions = new List<string>();

        public PicturesControl()
        {
            // The fill panel is added first so that docking lays it out last and gives it the
            // space left by the list, the text box and the button. AutoScroll lets a picture
            // larger than that space scroll.
            var picturePanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            picturePanel.Controls.Add(m_picture);
            Controls.Add(picturePanel);
            Controls.Add(m_definition);
            Controls.Add(m_list);
            Controls.Add(m_render);

            m_list.SelectedIndexChanged += (sender, e) => {
                // SelectedIndex is -1 when nothing is selected, which would otherwise index the
                // lists out of range.
                if (m_list.SelectedIndex < 0)
                    return;
                m_picture.Image = m_images[m_list.SelectedIndex];
                m_definition.Text = m_definitions[m_list.SelectedIndex];
            };
            m_render.Click += (sender, e) => Engine.GenerateImageAsync(m_definition.Text);
        }

        protected override void AttachEventHandlers(IEngine engine)
        {
            engine.BusyChanged += EngineBusyChanged;
            engine.ImageGenerated += EngineImageGenerated;
        }

        protected override void DetachEventHandlers(IEngine engine)
        {
            engine.BusyChanged -= EngineBusyChanged;
            engine.ImageGenerated -= EngineImageGenerated;
        }

        protected override void UpdateState(IEngine engine)
        {
            m_render.Enabled = !engine.Busy;
        }

        private void EngineBusyChanged(object sender, EventArgs e)
        {
            Invoke(new Action(() => UpdateState((IEngine)sender)));
        }

        private void EngineImageGenerated(object sender, ImageGeneratedEventArgs e)
        {
            // The engine disposes its image as soon as the handlers return, so a copy is kept.
            var image = new Bitmap(e.Image);
            // The copy is made on the raising thread before Invoke, so only the copy, not e.Image,
            // is handed to the UI thread.
            Invoke(new Action(() => {
                m_images.Add(image);
                m_definitions.Add(e.ImageDefinition);
                m_list.Items.Add(e.Id);
            }));
        }
    }
}
