/*
 * Builds a one-row strip of fields for image width, height, count and seed, with Generate and
 * Cancel buttons and a progress bar, and sends the entered values to the engine as a batch
 * request. The engine's busy and progress events both lead to a full refresh of the buttons and
 * the bar. Its errors go to GuiUtilities.HandleException. Both paths go through Invoke, so the
 * controls are only touched on their own thread. Subscriptions are added and removed in matching
 * overrides, so exactly the handlers that were attached are detached.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SampleImageGenerator.Core;

namespace SampleImageGenerator.Controls
{
    /// <summary>
    /// Asks the engine for a batch of images, lets the user cancel it and shows its progress.
    /// Errors of the engine are shown from here.
    /// </summary>
    internal class BatchControl : EngineListenerControl
    {
        /// <summary>
        /// NewField sets Minimum and Maximum before Value, because NumericUpDown starts at 0..100
        /// and would refuse a Value such as 200 outside that range.
        /// </summary>
        private readonly NumericUpDown m_width = NewField(1, 10000, 200);
        private readonly NumericUpDown m_height = NewField(1, 10000, 150);
        private readonly NumericUpDown m_count = NewField(1, 10000, 4);
        /// <summary>
        /// The seed range is exactly that of int, so the cast in the Generate handler cannot
        /// overflow.
        /// </summary>
        private readonly NumericUpDown m_seed = NewField(int.MinValue, int.MaxValue, 7);
        private readonly Button m_generate = new Button { Text = "Generate" };
        private readonly Button m_cancel = new Button { Text = "Cancel", Enabled = false };
        private readonly ProgressBar m_progress = new ProgressBar { Width = 200 };

        public BatchControl()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            panel.Controls.AddRange(new Control[] {
                NewLabel("Width"), m_width, NewLabel("Height"), m_height,
                NewLabel("Count"), m_count, NewLabel("Seed"), m_seed,
                m_generate, m_cancel, m_progress });
            Controls.Add(panel);
            Height = 36;

            // The fields are read when the button is clicked, so each batch uses the values shown
            // at that moment.
            m_generate.Click += (sender, e) => Engine.GenerateImageBatchAsync(new BatchModeOptions {
                ImageWidth = (int)m_width.Value,
                ImageHeight = (int)m_height.Value,
                ImageCount = (int)m_count.Value,
                Seed = (int)m_seed.Value
            });
            m_cancel.Click += (sender, e) => Engine.RequestCancellationAsync();
        }

        protected override void AttachEventHandlers(IEngine engine)
        {
            engine.BusyChanged += EngineStateChanged;
            engine.ProgressChanged += EngineStateChanged;
            engine.ErrorOccurred += EngineErrorOccurred;
        }

        protected override void DetachEventHandlers(IEngine engine)
        {
            engine.BusyChanged -= EngineStateChanged;
            engine.ProgressChanged -= EngineStateChanged;
            engine.ErrorOccurred -= EngineErrorOccurred;
        }

        protected override void UpdateState(IEngine engine)
        {
            m_generate.Enabled = !engine.Busy;
            m_cancel.Enabled = engine.Busy;
            // The bar keeps its default 0..100 range, so this relies on Progress staying inside
            // it; the ProgressBar rejects any value outside.
            m_progress.Value = engine.Progress;
        }

        private void EngineStateChanged(object sender, EventArgs e)
        {
            // Invoke blocks the raising thread until the refresh has run on the control's thread.
            // The sender is cast to IEngine, so only an engine may raise these events.
            Invoke(new Action(() => UpdateState((IEngine)sender)));
        }

        private void EngineErrorOccurred(object sender, ErrorEventArgs e)
        {
            Invoke(new Action(() => GuiUtilities.HandleException(e.GetException())));
        }

        private static NumericUpDown NewField(decimal minimum, decimal maximum, decimal value)
        {
            return new NumericUpDown { Minimum = minimum, Maximum = maximum, Value = value, Width = 90 };
        }

        private static Label NewLabel(string text)
        {
            return new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left };
        }
    }
}
