namespace StorageMediaAccess
{
    partial class DriveTreeControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DriveTreeControl));
            this.imglDrives = new System.Windows.Forms.ImageList(this.components);
            this.tvDrives = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // imglDrives
            // 
            this.imglDrives.Images.AddStrip(new System.Drawing.Bitmap(16 * 3, 16));
            this.imglDrives.TransparentColor = System.Drawing.Color.Transparent;
            this.imglDrives.Images.SetKeyName(0, "Computer.png");
            this.imglDrives.Images.SetKeyName(1, "Fixed.png");
            this.imglDrives.Images.SetKeyName(2, "Physical.png");

            this.tvDrives.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvDrives.ImageIndex = 0;
            this.tvDrives.ImageList = this.imglDrives;
            this.tvDrives.Location = new System.Drawing.Point(0, 0);
            this.tvDrives.Name = "tvDrives";
            this.tvDrives.SelectedImageIndex = 0;
            this.tvDrives.Size = new System.Drawing.Size(229, 332);
            this.tvDrives.TabIndex = 0;
            this.tvDrives.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvDrives_NodeMouseClick);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tvDrives);
            this.Name = "DriveTreeControl";
            this.Size = new System.Drawing.Size(229, 332); 
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.ImageList imglDrives;
        private System.Windows.Forms.TreeView tvDrives;
    }
}
