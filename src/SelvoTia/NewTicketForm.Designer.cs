namespace SelvoTia
{
    partial class NewTicketForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewTicketForm));
            this.labelUpload = new System.Windows.Forms.Label();
            this.progressBarUpload = new System.Windows.Forms.ProgressBar();
            this.comboBoxAttachments = new System.Windows.Forms.ComboBox();
            this.buttonAddAttachment = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonBarForTextControl = new TXTextControl.ButtonBar();
            this.buttonSubmit = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textControl = new TXTextControl.TextControl();
            this.textBoxSubject = new System.Windows.Forms.TextBox();
            this.labelSubject = new System.Windows.Forms.Label();
            this.labelFromCustomer = new System.Windows.Forms.Label();
            this.textBoxFromCustomer = new System.Windows.Forms.TextBox();
            this.buttonSelectCustomer = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.buttonRemoveButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelUpload
            // 
            resources.ApplyResources(this.labelUpload, "labelUpload");
            this.labelUpload.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.labelUpload.Name = "labelUpload";
            // 
            // progressBarUpload
            // 
            resources.ApplyResources(this.progressBarUpload, "progressBarUpload");
            this.progressBarUpload.Name = "progressBarUpload";
            // 
            // comboBoxAttachments
            // 
            this.comboBoxAttachments.BackColor = System.Drawing.Color.GhostWhite;
            this.comboBoxAttachments.DropDownWidth = 511;
            resources.ApplyResources(this.comboBoxAttachments, "comboBoxAttachments");
            this.comboBoxAttachments.FormattingEnabled = true;
            this.comboBoxAttachments.Name = "comboBoxAttachments";
            // 
            // buttonAddAttachment
            // 
            this.buttonAddAttachment.BackColor = System.Drawing.Color.Moccasin;
            resources.ApplyResources(this.buttonAddAttachment, "buttonAddAttachment");
            this.buttonAddAttachment.ForeColor = System.Drawing.Color.Black;
            this.buttonAddAttachment.Name = "buttonAddAttachment";
            this.buttonAddAttachment.UseVisualStyleBackColor = false;
            this.buttonAddAttachment.Click += new System.EventHandler(this.buttonAddAttachment_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.label1.Name = "label1";
            // 
            // buttonBarForTextControl
            // 
            this.buttonBarForTextControl.BackColor = System.Drawing.Color.Gray;
            this.buttonBarForTextControl.ButtonOffsets = new int[] {
        0, 0, 10, 0, 0, 10, 0, 0, 0, 10, 0, 0, 10, 10, 0, 0, 0, 0, 0, 0, 0, 0};
            this.buttonBarForTextControl.ButtonPositions = new TXTextControl.Button[] {
        ((TXTextControl.Button)(1)),
        ((TXTextControl.Button)(2)),
        ((TXTextControl.Button)(11)),
        ((TXTextControl.Button)(12)),
        ((TXTextControl.Button)(13)),
        ((TXTextControl.Button)(21)),
        ((TXTextControl.Button)(22)),
        ((TXTextControl.Button)(23)),
        ((TXTextControl.Button)(24)),
        ((TXTextControl.Button)(32)),
        ((TXTextControl.Button)(33)),
        ((TXTextControl.Button)(35)),
        ((TXTextControl.Button)(3)),
        ((TXTextControl.Button)(31)),
        ((TXTextControl.Button)(34)),
        ((TXTextControl.Button)(0)),
        ((TXTextControl.Button)(0)),
        ((TXTextControl.Button)(0)),
        ((TXTextControl.Button)(0)),
        ((TXTextControl.Button)(0)),
        ((TXTextControl.Button)(0)),
        ((TXTextControl.Button)(0))};
            this.buttonBarForTextControl.ButtonSeparators = new bool[] {
        false, false, true, false, false, true, false, false, false, true, false,
        false, true, true, false, false, false, false, false, false, false, false};
            this.buttonBarForTextControl.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.buttonBarForTextControl, "buttonBarForTextControl");
            this.buttonBarForTextControl.Name = "buttonBarForTextControl";
            // 
            // buttonSubmit
            // 
            resources.ApplyResources(this.buttonSubmit, "buttonSubmit");
            this.buttonSubmit.BackColor = System.Drawing.Color.Beige;
            this.buttonSubmit.ForeColor = System.Drawing.Color.Black;
            this.buttonSubmit.Name = "buttonSubmit";
            this.buttonSubmit.UseVisualStyleBackColor = false;
            this.buttonSubmit.Click += new System.EventHandler(this.buttonSubmit_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = System.Drawing.Color.LemonChiffon;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // textControl
            // 
            this.textControl.AllowDrag = true;
            this.textControl.AllowDrop = true;
            resources.ApplyResources(this.textControl, "textControl");
            this.textControl.ButtonBar = this.buttonBarForTextControl;
            this.textControl.Name = "textControl";
            // 
            // textBoxSubject
            // 
            resources.ApplyResources(this.textBoxSubject, "textBoxSubject");
            this.textBoxSubject.Name = "textBoxSubject";
            // 
            // labelSubject
            // 
            resources.ApplyResources(this.labelSubject, "labelSubject");
            this.labelSubject.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.labelSubject.Name = "labelSubject";
            // 
            // labelFromCustomer
            // 
            resources.ApplyResources(this.labelFromCustomer, "labelFromCustomer");
            this.labelFromCustomer.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.labelFromCustomer.Name = "labelFromCustomer";
            // 
            // textBoxFromCustomer
            // 
            resources.ApplyResources(this.textBoxFromCustomer, "textBoxFromCustomer");
            this.textBoxFromCustomer.Name = "textBoxFromCustomer";
            this.textBoxFromCustomer.ReadOnly = true;
            // 
            // buttonSelectCustomer
            // 
            this.buttonSelectCustomer.BackColor = System.Drawing.Color.Moccasin;
            resources.ApplyResources(this.buttonSelectCustomer, "buttonSelectCustomer");
            this.buttonSelectCustomer.ForeColor = System.Drawing.Color.Black;
            this.buttonSelectCustomer.Name = "buttonSelectCustomer";
            this.buttonSelectCustomer.UseVisualStyleBackColor = false;
            this.buttonSelectCustomer.Click += new System.EventHandler(this.buttonSelectCustomer_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // buttonRemoveButton
            // 
            this.buttonRemoveButton.BackColor = System.Drawing.Color.Moccasin;
            resources.ApplyResources(this.buttonRemoveButton, "buttonRemoveButton");
            this.buttonRemoveButton.ForeColor = System.Drawing.Color.Black;
            this.buttonRemoveButton.Name = "buttonRemoveButton";
            this.buttonRemoveButton.UseVisualStyleBackColor = false;
            this.buttonRemoveButton.Click += new System.EventHandler(this.buttonRemoveButton_Click);
            // 
            // NewTicketForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gray;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonRemoveButton);
            this.Controls.Add(this.buttonSelectCustomer);
            this.Controls.Add(this.textBoxFromCustomer);
            this.Controls.Add(this.labelFromCustomer);
            this.Controls.Add(this.labelUpload);
            this.Controls.Add(this.progressBarUpload);
            this.Controls.Add(this.comboBoxAttachments);
            this.Controls.Add(this.buttonAddAttachment);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonBarForTextControl);
            this.Controls.Add(this.buttonSubmit);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textControl);
            this.Controls.Add(this.textBoxSubject);
            this.Controls.Add(this.labelSubject);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "NewTicketForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelUpload;
        private System.Windows.Forms.ProgressBar progressBarUpload;
        private System.Windows.Forms.ComboBox comboBoxAttachments;
        private System.Windows.Forms.Button buttonAddAttachment;
        private System.Windows.Forms.Label label1;
        private TXTextControl.ButtonBar buttonBarForTextControl;
        private System.Windows.Forms.Button buttonSubmit;
        private System.Windows.Forms.Button buttonCancel;
        private TXTextControl.TextControl textControl;
        private System.Windows.Forms.TextBox textBoxSubject;
        private System.Windows.Forms.Label labelSubject;
        private System.Windows.Forms.Label labelFromCustomer;
        private System.Windows.Forms.TextBox textBoxFromCustomer;
        private System.Windows.Forms.Button buttonSelectCustomer;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button buttonRemoveButton;
    }
}
