/*
 * Animates a panel between height 0 and 340 pixels while fading its child controls in or out.
 * Expand or Collapse sets the direction and starts a timer whose SynchronizingObject is the panel,
 * so Elapsed runs on the panel's UI thread. Each tick shortens the interval, grows the step and
 * alpha, resizes the panel and raises SizeChanging so hosted sub-forms can follow. At the end the
 * state turns Static and the next tick stops the timer. PanelExpanded changes only when an
 * animation finishes.
 */
namespace Intuit.Tax.Installers.Setup
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;

    public partial class CollapsiblePanel : Panel
    {
        /// <summary>
        /// Height of the fully expanded panel; Expanding snaps to it once the next step would reach
        /// or pass it.
        /// </summary>
        int m_controlHeight = 340;
        PanelState m_panelState;
        /// <summary>
        /// Pixels added or removed per tick; 0 marks a fresh animation, which starts at 1, and the
        /// Static tick resets it to 0.
        /// </summary>
        int m_transitionHeightDelta;
        int m_transitionAlphaChannel;
        bool m_expanded;
        
        internal System.Timers.Timer m_animationTimer;
        /// <summary>
        /// Starting interval; Expand and Collapse reset to it, so every animation begins slowly.
        /// </summary>
        internal double m_timerLength = 100;//ms
        /// <summary>
        /// When non-null, each tick holds it for its whole run, including the SizeChanging
        /// subscribers, so code holding the same mutex cannot interleave with a resize.
        /// </summary>
        internal Mutex m_mutex;

        #region Events

        /// <summary>
        /// If we create any sub-forms that reside within the panel, they must subscribe to this event 
        /// internall to manage their own size changes in cases when their parent panel's size changes.
        /// </summary>
        public event SizeChangingHandler SizeChanging;

        #endregion

        #region Properties

        /// <summary>
        /// Returns true if panel is non-empty
        /// </summary>
        public bool PanelExpanded
        {
            get { return m_expanded; }
        }

        #endregion

        #region Constructors

        public CollapsiblePanel()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Member Functions

        public void Expand()
        {
            // Tests the finished state, not the animation: Expand during an expand restarts the
            // interval at 100 ms, while Expand during a collapse does nothing because m_expanded
            // is still true.
            if (!m_expanded)
            {
                m_panelState = PanelState.Expanding;
                m_animationTimer.Interval = m_timerLength;
                m_animationTimer.Enabled = true;
            }
        }

        public void Collapse()
        {
            if (m_expanded)
            {
                m_panelState = PanelState.Collapsing;
                m_animationTimer.Interval = m_timerLength;
                m_animationTimer.Enabled = true;
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Listens for the AnimationTimer's tick events and performs the animation (expanding or collapsing
        /// the size of the panel based on current animation state).
        /// </summary>
        private void AnimationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (m_mutex != null)
            {
                m_mutex.WaitOne();
            }

            if (m_transitionHeightDelta == 0)
            {
                m_transitionHeightDelta = 1;
            }
            // The first four ticks only shorten the interval from 100 to 80, 60, 40 and 20 ms; the
            // step grows only once the interval is 20.
            if (m_animationTimer.Interval > 20.0)
            {
                m_animationTimer.Interval -= 20;
            }
            else
            {
                if (m_transitionHeightDelta < 20)
                {
                    // The sine lies between -1 and 1 and the cast truncates it, so for these
                    // integer steps this adds 1, e.g. 1 + (int)0.84 gives 2.
                    m_transitionHeightDelta += 1 + (int)Math.Sin(m_transitionHeightDelta);
                }
                else
                {
                    m_transitionHeightDelta += 1;
                }
                
                Trace.WriteLine(string.Format("Value {0}", m_transitionHeightDelta)); 
            }

            // Increment opacity
            if (m_transitionAlphaChannel == 0)
            {
                // Alpha runs 10, 20, and so on up to 250; 250 + 10 is 260, which fails the test,
                // so it stays at 250.
                m_transitionAlphaChannel = 10;
            }
            else if ((m_transitionAlphaChannel + 10) < 255)
            {
                m_transitionAlphaChannel += 10;
            }

            switch (m_panelState)
            {
                case PanelState.Expanding:
                    // E.g. at Height 335 with a step of 6, 341 fails the test and the panel snaps
                    // to exactly 340.
                    if ((this.Height + m_transitionHeightDelta) < m_controlHeight)
                    {
                        // Opacity
                        SetControlsOpacity(m_transitionAlphaChannel);
                        this.Height = this.Height + m_transitionHeightDelta; 
                    }
                    else
                    {
                        // Opacity
                        SetControlsOpacity(255);
                        m_transitionAlphaChannel = 0;
                        this.Height = m_controlHeight;
                        m_expanded = true;
                        // Static is set after the opacity call because SetControlsOpacity changes
                        // nothing while Static.
                        m_panelState = PanelState.Static;
                    }
                    break;

                case PanelState.Collapsing:
                    if ((this.Height - m_transitionHeightDelta) > 0)
                    {
                        // Opacity
                        SetControlsOpacity(m_transitionAlphaChannel);
                        this.Height = this.Height - m_transitionHeightDelta;
                    }
                    else
                    {
                        m_transitionAlphaChannel = 0;
                        SetControlsOpacity(0);
                        this.Height = 0;
                        m_expanded = false;
                        m_panelState = PanelState.Static;
                    }
                    break;

                case PanelState.Static:
                    // Runs on the tick after an animation ends; that tick has already moved alpha
                    // from 0 to 10, so the next animation's first tick uses 20.
                    m_animationTimer.Enabled = false;
                    m_transitionHeightDelta = 0;
                    break;
                
                default:
                    if (m_mutex != null)
                    {
                        // Released before throwing so a bad state value does not leave the mutex
                        // held.
                        m_mutex.ReleaseMutex();
                    }
                    throw new InvalidExpressionException("Panel's state variable set to incorrect value");
            }

            this.Invalidate();
            this.OnSizeChanging(new System.EventArgs());

            if (m_mutex != null)
            {
                m_mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Subscribers run synchronously inside the tick, after Invalidate, on every tick including
        /// the final Static one.
        /// </summary>
        protected virtual void OnSizeChanging(EventArgs e)
        {
            if (SizeChanging != null)
            {
                SizeChanging(this, e);
            }
        }

        /// <summary>
        /// Sets labels and buttons opacity value
        /// </summary>
        /// <param name="opacity">Value which decreses/increses controls opacity ranges from 0 - 255</param>
        private void SetControlsOpacity(int opacity)
        {
            try
            {
                foreach (Control c in this.Controls)
                {
                    if (!(c is TextBox) && !(c is ComboBox))
                    {
                        switch (m_panelState)
                        {
                            case PanelState.Static:
                                //No op because we don't want to mess with any controls
                                //while panel is static
                                break;

                            case PanelState.Expanding:
                                // Transparent backgrounds are skipped and stay transparent.
                                if (c.BackColor != Color.Transparent)
                                {
                                    c.BackColor = Color.FromArgb(opacity, c.BackColor);
                                }
                                c.ForeColor = Color.FromArgb(opacity, c.ForeColor);
                                break;

                            case PanelState.Collapsing:
                                if (c.BackColor != Color.Transparent)
                                {
                                    // Collapsing inverts the alpha: 10 gives 245, so controls fade
                                    // as ticks pass.
                                    c.BackColor = Color.FromArgb(255 - opacity, c.BackColor);
                                }
                                c.ForeColor = Color.FromArgb(255 - opacity, c.ForeColor);
                                break;

                            default:
                                throw new InvalidExpressionException("Panel state variable set to incorrect value");
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Only the bad-state exception escapes; any other, e.g. a control rejecting a
                // translucent BackColor, is swallowed and ends the loop, leaving later controls
                // unchanged for that tick.
                if (exp is InvalidExpressionException)
                {
                    throw;
                }
            }
        }

        #endregion

    }
}
