/*
 * A settings dialog for Gaussian noise with a sample-frequency box, a "Complex" checkbox and a
 * sample-count combo listing powers of two from 2^10 to 2^22. When settings load, the stored count
 * is clamped to the range 1 to 2^22 and the combo is rebuilt by _SetupCombo. That method selects
 * the count, or inserts it if it is missing, and returns what ended up selected. Validating the
 * combo runs the same step on the typed text without clearing the list. Editing any of the three
 * controls calls NotifySettingsChanged.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System;
using Microsoft.VisualBasic;

using DotNETRoutines;
using CustomForms;
using Math = System.Math;

namespace SourceBlockControls
{
public class frmGaussian : SettingsForm
{
    private const int SAMPLE_MIN_POW = 10;		//2^10 sample min
    private const int SAMPLE_MAX_POW = 22;		//2^22 sample max
    
    //these are the settings we are editing

    private int _num_samples;

    public frmGaussian()
    {

	//This call is required by the Windows Form Designer.
	InitializeComponent();
    }
	
    //Form overrides dispose to clean up the component list.
    protected override void Dispose( bool disposing )
    {
	if( disposing )
	{
	    if (components != null) 
	    {
		components.Dispose();
	    }
	}
	base.Dispose( disposing );
    }

#region " Windows Form Designer generated code "
	
    //Required by the Windows Form Designer
    private System.ComponentModel.Container components;
	
    //NOTE: The following procedure is required by the Windows Form Designer
    //It can be modified using the Windows Form Designer.  
    //Do not modify it using the code editor.
    internal System.Windows.Forms.GroupBox gbSettings;
    internal System.Windows.Forms.CheckBox chkComplex;
    internal System.Windows.Forms.ComboBox cmbSamples;
    internal System.Windows.Forms.Label lblSamples;
    internal System.Windows.Forms.TextBox txtFSamp;
    internal System.Windows.Forms.Label lblFSamp;
	
    [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() 
        {
	    this.gbSettings = new System.Windows.Forms.GroupBox();
	    this.chkComplex = new System.Windows.Forms.CheckBox();
            this.chkComplex.CheckedChanged += chkComplex_CheckedChanged;
	    this.cmbSamples = new System.Windows.Forms.ComboBox();
            this.cmbSamples.TextChanged += cmbSamples_TextChanged;
            this.cmbSamples.Validating += cmbSamples_Validating;
	    this.lblSamples = new System.Windows.Forms.Label();
	    this.txtFSamp = new System.Windows.Forms.TextBox();
            this.txtFSamp.TextChanged += txtFSamp_TextChanged;
	    this.lblFSamp = new System.Windows.Forms.Label();
            this.pnlFooter.SuspendLayout();
            this.pnlBody.SuspendLayout();
            this.gbSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFooter
            // 
            this.pnlFooter.Location = new System.Drawing.Point(8, 120);
            this.pnlFooter.Name = "pnlFooter";
            // 
            // btnApply
            // 
            this.btnApply.Name = "btnApply";
            // 
            // btnCancel
            // 
            this.btnCancel.Name = "btnCancel";
            // 
            // btnOK
            // 
            this.btnOK.Name = "btnOK";
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.gbSettings);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(256, 96);
            // 
            // gbSettings
            // 
            this.gbSettings.Controls.Add(this.chkComplex);
            this.gbSettings.Controls.Add(this.cmbSamples);
            this.gbSettings.Controls.Add(this.lblSamples);
            this.gbSettings.Controls.Add(this.txtFSamp);
            this.gbSettings.Controls.Add(this.lblFSamp);
            this.gbSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbSettings.Location = new System.Drawing.Point(0, 0);
            this.gbSettings.Name = "gbSettings";
            this.gbSettings.Size = new System.Drawing.Size(256, 96);
            this.gbSettings.TabIndex = 19;
            this.gbSettings.TabStop = false;
            // 
            // chkComplex
            // 
            this.chkComplex.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkComplex.Location = new System.Drawing.Point(8, 64);
            this.chkComplex.Name = "chkComplex";
            this.chkComplex.Size = new System.Drawing.Size(80, 24);
            this.chkComplex.TabIndex = 23;
            this.chkComplex.Text = "Complex";
            // 
            // cmbSamples
            // 
            this.cmbSamples.BackColor = System.Drawing.SystemColors.Window;
            this.cmbSamples.Location = new System.Drawing.Point(152, 40);
            this.cmbSamples.Name = "cmbSamples";
            this.cmbSamples.Size = new System.Drawing.Size(96, 21);
            this.cmbSamples.TabIndex = 20;
            // 
            // lblSamples
            // 
            this.lblSamples.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSamples.Location = new System.Drawing.Point(8, 40);
            this.lblSamples.Name = "lblSamples";
            this.lblSamples.Size = new System.Drawing.Size(136, 24);
            this.lblSamples.TabIndex = 22;
            this.lblSamples.Text = "Samples:";
            // 
            // txtFSamp
            // 
            this.txtFSamp.BackColor = System.Drawing.SystemColors.Window;
            this.txtFSamp.Location = new System.Drawing.Point(152, 16);
            this.txtFSamp.Name = "txtFSamp";
            this.txtFSamp.Size = new System.Drawing.Size(96, 20);
            this.txtFSamp.TabIndex = 19;
            this.txtFSamp.Text = "";
            // 
            // lblFSamp
            // 
            this.lblFSamp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblFSamp.Location = new System.Drawing.Point(8, 16);
            this.lblFSamp.Name = "lblFSamp";
            this.lblFSamp.Size = new System.Drawing.Size(144, 24);
            this.lblFSamp.TabIndex = 21;
            this.lblFSamp.Text = "Sample Frequency (MHz):";
            // 
            // frmGaussian
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(274, 152);
            this.Name = "frmGaussian";
            this.Text = "Gaussian Noise Settings";
            this.pnlFooter.ResumeLayout(false);
            this.pnlBody.ResumeLayout(false);
            this.gbSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }
#endregion
   	
#region "Settings code start"	
    public int SampleCount
    {
	get {return _num_samples; }
	set { _num_samples = value; }
    }

    protected override void OnLoadedSettings(EventArgs e)
    {
	// Clamping comes first, so 0 becomes 1. Since 1 is below 1024, it is inserted ahead of 1024
	// and selected, and _num_samples becomes 1.
	_num_samples = _SetupCombo(this.cmbSamples, Convert.ToInt32(Math.Min(Math.Max(_num_samples,1),Math.Pow(2,SAMPLE_MAX_POW))), 
				   SAMPLE_MIN_POW, SAMPLE_MAX_POW, true);	
	base.OnLoadedSettings(e);
    }
    
    //returns the value the sample len is set to
    private int _SetupCombo(ComboBox combo_box, int samples, int min_pow_2, int max_pow_2, bool clear)
    {
	ComboBox cbo = combo_box;
	if (clear == true)
	{
	    cbo.Items.Clear();
	    // Items are doubles, so every comparison below converts them with Convert.ToInt32.
	    for(int i = min_pow_2; i <= max_pow_2;i++){ cbo.Items.Add(Math.Pow(2,i)); }
	}

	//if it's already in there
	for(int i = 0; i <= cbo.Items.Count-1;i++)
	{
	    if(samples == Convert.ToInt32(cbo.Items[i]))
	    {
		cbo.SelectedIndex = i; 
		// The selected item equals samples, so the return value is the requested count.
		return Convert.ToInt32(combo_box.SelectedItem);
	    }
	}

	//if we didn't clear all the entries _AND_
	//it's not in the list we need to delete any values that don't belong
	if(!clear)
	{
	    // Removes at most one item per call: the first one that is out of range or not a whole
	    // power of two, such as a custom 3000 added earlier. The break stops the index loop from
	    // skipping an item after RemoveAt.
	    for(int i = 0; i <= cbo.Items.Count-1;i++)
	    {
		double pow = DotNETRoutines.Math.Log2(Convert.ToDouble(cbo.Items[i]));
		if(pow < min_pow_2 || pow > max_pow_2 || pow != Conversion.Int(pow))
		{	
		    cbo.Items.RemoveAt(i);
		    break;
		}
	    }
	}

	//insert if we're in the bounds
	for(int i = 0; i <= cbo.Items.Count-1;i++)
	{
	    // Inserting before the first larger item keeps the list ascending. For example, 3000 lands
	    // between 2048 and 4096.
	    if(samples < Convert.ToInt32(cbo.Items[i])) { cbo.Items.Insert(i,samples); cbo.SelectedIndex = i;  return Convert.ToInt32(combo_box.SelectedItem);}
	    else if(samples == Convert.ToInt32(cbo.Items[i])) { cbo.SelectedIndex = i;  return Convert.ToInt32(combo_box.SelectedItem);}
	}

	// Returns 0 when samples is larger than every item or the list is empty.
	return 0; //should be statisfied in body
    }
#endregion
#region "Event Handlers"

    private void chkComplex_CheckedChanged(object sender, System.EventArgs e)
    {
	NotifySettingsChanged();
    }

    private void cmbSamples_TextChanged(object sender, System.EventArgs e)
    {
	NotifySettingsChanged();
    }

    private void cmbSamples_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
	int cur_samples;
	// Text that Convert.ToInt32 rejects falls back to the stored count.
	try{ cur_samples = Convert.ToInt32(this.cmbSamples.Text);}catch(Exception){ cur_samples = _num_samples;}

    	if(!e.Cancel){_num_samples =_SetupCombo(this.cmbSamples, Convert.ToInt32(Math.Min(Math.Max(cur_samples, 1),Math.Pow(2,SAMPLE_MAX_POW))), 
						SAMPLE_MIN_POW, SAMPLE_MAX_POW, false);}
    }

    private void txtFSamp_TextChanged(object sender, System.EventArgs e)
    {
	NotifySettingsChanged();
    }

#endregion
	
}
	
}
