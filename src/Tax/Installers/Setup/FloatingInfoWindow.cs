/*
 * Shows a borderless, owner-centered pop-up that displays either an RTF file or plain text under a
 * custom title bar. The constructor builds the layout, attaches the owner when one is given, and
 * routes mouse events on the picture-box title bar to drag handlers inherited from
 * CustomTitleBarWindow. A caller then fills the window through one of the two Set methods. Each of
 * them sets the caption, loads the content and re-centers the window. The form's gray back color
 * matches its TransparencyKey, so gray areas of the form render as see-through.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Intuit.Tax.Installers.Setup
{
    public class FloatingInfoWindow : CustomTitleBarWindow
    {
        private IContainer components;
        private System.Windows.Forms.PictureBox m_titleBar;
        private PrintableRichTextBox m_infoWindowContent;
        private System.Windows.Forms.PictureBox m_backPictureArea;

        public FloatingInfoWindow(System.Windows.Forms.Form owner)
        {
            InitializeComponent();

            // Owner stays unset for the parameterless constructor, which later makes the Set
            // methods center on the screen instead of the parent.
            if (owner != null)
            {
                Owner = owner;
            }

            // With FormBorderStyle.None there is no system caption, so these three hooks pass
            // title-bar mouse input to the base class's drag-area handlers.
            m_titleBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.formDragAreaMouseUp);
            m_titleBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.formDragAreaMouseDown);
            m_titleBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.formDragAreaMouseMove);
        }


        public FloatingInfoWindow()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes the info window
        /// </summary>
        /// <param name="title">Window title</param>
        /// <param name="path">Path of the rich text file to show</param>
        public void SetTitleAndContent(string title, string path)
        {
            Text = title;

            try
            {
                // For RTF files
                m_infoWindowContent.LoadFile(path, RichTextBoxStreamType.RichText);

            }
            catch (System.Exception e)
            {
                // A failed load is only traced. The caption is already set, the rich text box
                // keeps whatever it held before, and the finally block still centers the window.
                Trace.WriteLine(String.Format("Failed to file {0}", path), e.Message);
            }
            finally
            {
                if (Owner != null)
                {
                    CenterToParent();
                }
                else
                {
                    CenterToScreen();
                }
            }
        }

        public void SetTitleAndContentText(string title, string text)
        {
            Text = title;

            try
            {
                m_infoWindowContent.Text = text;

            }
            catch (System.Exception e)
            {
                Trace.WriteLine(String.Format("Failed to file {0}", text), e.Message);
            }
            finally
            {
                if (Owner != null)
                {
                    CenterToParent();
                }
                else
                {
                    CenterToScreen();
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_titleBar = new System.Windows.Forms.PictureBox();
            this.m_infoWindowContent = new Intuit.Tax.Installers.Setup.PrintableRichTextBox();
            this.m_backPictureArea = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_titleBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_backPictureArea)).BeginInit();
            this.SuspendLayout();
            // 
            // m_exitButton
            // 
            this.m_exitButton.FlatAppearance.BorderSize = 0;
            this.m_exitButton.Location = new System.Drawing.Point(182, 5);
            // 
            // m_titleBar
            // 
            this.m_titleBar.BackColor = System.Drawing.Color.Gray;
            this.m_titleBar.BackgroundImage = global::Intuit.Tax.Installers.Setup.Properties.Resources.FloatingWindowTitleBar;
            this.m_titleBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_titleBar.Location = new System.Drawing.Point(0, 0);
            this.m_titleBar.Name = "m_titleBar";
            this.m_titleBar.Size = new System.Drawing.Size(209, 24);
            this.m_titleBar.TabIndex = 3;
            this.m_titleBar.TabStop = false;
            // 
            // m_infoWindowContent
            // 
            this.m_infoWindowContent.BackColor = System.Drawing.Color.White;
            this.m_infoWindowContent.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_infoWindowContent.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.m_infoWindowContent.Location = new System.Drawing.Point(8, 32);
            this.m_infoWindowContent.Name = "m_infoWindowContent";
            this.m_infoWindowContent.ReadOnly = true;
            this.m_infoWindowContent.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.m_infoWindowContent.Size = new System.Drawing.Size(194, 244);
            this.m_infoWindowContent.TabIndex = 5;
            this.m_infoWindowContent.Text = "";
            // 
            // m_backPictureArea
            // 
            this.m_backPictureArea.BackColor = System.Drawing.Color.White;
            this.m_backPictureArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_backPictureArea.Location = new System.Drawing.Point(1, 23);
            this.m_backPictureArea.Name = "m_backPictureArea";
            this.m_backPictureArea.Size = new System.Drawing.Size(208, 262);
            this.m_backPictureArea.TabIndex = 6;
            this.m_backPictureArea.TabStop = false;
            // 
            // FloatingInfoWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gray;
            this.ClientSize = new System.Drawing.Size(210, 287);
            this.Controls.Add(this.m_titleBar);
            this.Controls.Add(this.m_infoWindowContent);
            this.Controls.Add(this.m_backPictureArea);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FloatingInfoWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TransparencyKey = System.Drawing.Color.Gray;
            this.Controls.SetChildIndex(this.m_backPictureArea, 0);
            this.Controls.SetChildIndex(this.m_infoWindowContent, 0);
            this.Controls.SetChildIndex(this.m_titleBar, 0);
            this.Controls.SetChildIndex(this.m_exitButton, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_titleBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_backPictureArea)).EndInit();
            this.ResumeLayout(false);

        }


        #endregion

    }

}
