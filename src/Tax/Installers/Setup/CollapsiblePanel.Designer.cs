namespace Intuit.Tax.Installers.Setup
{
    partial class CollapsiblePanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_animationTimer = new System.Timers.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.m_animationTimer)).BeginInit();
            // 
            // m_animationTimer
            // 
            this.m_animationTimer.SynchronizingObject = this;
            this.m_animationTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.AnimationTimer_Elapsed);
            ((System.ComponentModel.ISupportInitialize)(this.m_animationTimer)).EndInit();
        }
    }
}
