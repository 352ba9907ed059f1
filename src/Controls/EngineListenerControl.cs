using System.Windows.Forms;
using SampleImageGenerator.Core;

namespace SampleImageGenerator.Controls
{
    /// <summary>
    /// Views the state of the image generation engine and provides options to the user to specify requests
    /// to the engine.
    /// </summary>
    internal class EngineListenerControl : UserControl
    {
        protected delegate void Action();

        /// <summary>
        /// Image generation engine which is generating output in response to user requests.
        /// </summary>
        private IEngine m_engine;

        /// <summary>
        /// Creates a new instance of the control.
        /// </summary>
        public EngineListenerControl()
        {
            // An empty engine stands in until one is assigned, so the Engine property never
            // returns null.
            m_engine = new EmptyEngine();
        }

        /// <summary>
        /// Engine listened to by the control.
        /// </summary>
        public IEngine Engine
        {
            get
            {
                return m_engine;
            }

            set
            {
                var previousEngine = m_engine;
                // Handlers are detached from the old engine before the new one is attached, so a
                // control never listens to two engines.
                if (previousEngine != null)
                    DetachEventHandlers(previousEngine);

                // Assigning null installs a new EmptyEngine rather than storing null.
                var currentEngine = value ?? new EmptyEngine();

                AttachEventHandlers(currentEngine);
                // UpdateState runs before m_engine is replaced, so overrides should use the engine
                // argument rather than the Engine property.
                UpdateState(currentEngine);

                m_engine = currentEngine;
            }
        }

        protected virtual void AttachEventHandlers(IEngine engine)
        {
        }

        protected virtual void DetachEventHandlers(IEngine engine)
        {
        }

        protected virtual void UpdateState(IEngine engine)
        {
        }
    }
}
