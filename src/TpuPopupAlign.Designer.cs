namespace DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging
{
	partial class TpuPopupAlign
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbFrames = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox();
			this.lblFrame = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
			this.lblCurrentTool = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
			this.lblDescription = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
			this.SuspendLayout();
			// 
			// lbFrames
			// 
			this.lbFrames.BackColor = System.Drawing.Color.White;
			this.lbFrames.DoubleBuffered = false;
			this.lbFrames.Location = new System.Drawing.Point(65, 29);
			this.lbFrames.Name = "lbFrames";
			this.lbFrames.Size = new System.Drawing.Size(144, 20);
			this.lbFrames.TabIndex = 2;
			this.lbFrames.OnCursorChanged += new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox.TpuListBox_OnCursorChanged(this.lbFrame_OnCursorChanged);
			// 
			// lblFrame
			// 
			this.lblFrame.Alignment = System.Drawing.StringAlignment.Near;
			this.lblFrame.BackColor = System.Drawing.Color.White;
			this.lblFrame.DoubleBuffered = false;
			this.lblFrame.Location = new System.Drawing.Point(6, 29);
			this.lblFrame.Name = "lblFrame";
			this.lblFrame.Size = new System.Drawing.Size(53, 20);
			this.lblFrame.TabIndex = 1;
			this.lblFrame.Text = "Frame:";
			this.lblFrame.Transparent = true;
			// 
			// lblCurrentTool
			// 
			this.lblCurrentTool.Alignment = System.Drawing.StringAlignment.Near;
			this.lblCurrentTool.BackColor = System.Drawing.Color.White;
			this.lblCurrentTool.DoubleBuffered = false;
			this.lblCurrentTool.Location = new System.Drawing.Point(6, 3);
			this.lblCurrentTool.Name = "lblCurrentTool";
			this.lblCurrentTool.Size = new System.Drawing.Size(203, 20);
			this.lblCurrentTool.TabIndex = 0;
			this.lblCurrentTool.Text = "Current tool:";
			this.lblCurrentTool.Transparent = true;
			// 
			// lblDescription
			// 
			this.lblDescription.Alignment = System.Drawing.StringAlignment.Near;
			this.lblDescription.BackColor = System.Drawing.Color.White;
			this.lblDescription.DoubleBuffered = false;
			this.lblDescription.Location = new System.Drawing.Point(6, 55);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(203, 82);
			this.lblDescription.TabIndex = 3;
			this.lblDescription.Text = "Enable motors by pressing live handle and operate a joystick in any direction until the robot is aligned.";
			this.lblDescription.Transparent = true;
			// 
			// TpuPopupAlign
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.lbFrames);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lblCurrentTool);
			this.Controls.Add(this.lblFrame);
			this.Name = "TpuPopupAlign";
			this.Size = new System.Drawing.Size(215, 140);
			this.ResumeLayout(false);
		}

		#endregion

		private DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox lbFrames;
		private DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel lblFrame;
		private DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel lblCurrentTool;
		private DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel lblDescription;
	}
}
