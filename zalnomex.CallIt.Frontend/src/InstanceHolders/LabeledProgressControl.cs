namespace InstanceHolders
{
  using System.ComponentModel;
  using System.Windows.Forms;

  /// <summary>
  /// The progress form.
  /// </summary>
  internal sealed class LabeledProgressControl : UserControl
  {
    #region Declarations

    private System.Windows.Forms.Label statsLabel;
    private System.Windows.Forms.ProgressBar progressHolder;
    private IContainer components = null;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="LabeledProgressControl"/> class.
    /// </summary>
    internal LabeledProgressControl()
    {
      this.InitializeComponent();
    }

    internal LabeledProgressControl(string captionText, int curValue, int maxValue)
      : this()
    {
      // Clamps curValue into 0..maxValue, e.g. 150 with a maximum of 100 becomes 100, and -5
      // becomes 0.
      if (curValue > maxValue)
      {
        curValue = maxValue;
      }

      if (curValue < 0)
      {
        curValue = 0;
      }

      this.statsLabel.Text = captionText;
      // Minimum and Maximum are set before Value because ProgressBar rejects a Value outside its
      // current range with an ArgumentOutOfRangeException.
      this.progressHolder.Minimum = 0;
      this.progressHolder.Maximum = maxValue;
      this.progressHolder.Value = curValue;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.components != null)
        {
          // Components are released only on an explicit Dispose, not from the finalizer path.
          this.components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    #region Vom Windows Form-Designer generierter Code

    /// <summary> 
    /// Generated form initialization method, content may not be changed by hand.
    /// </summary>
    private void InitializeComponent()
    {
      this.statsLabel = new System.Windows.Forms.Label();
      this.progressHolder = new System.Windows.Forms.ProgressBar();
      this.SuspendLayout();
      // 
      // statsLabel
      // 
      this.statsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.statsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.statsLabel.Location = new System.Drawing.Point(9, 13);
      this.statsLabel.Name = "statsLabel";
      this.statsLabel.Size = new System.Drawing.Size(700, 44);
      this.statsLabel.TabIndex = 1;
      this.statsLabel.Text = "label1";
      this.statsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // progressHolder
      // 
      this.progressHolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.progressHolder.Location = new System.Drawing.Point(12, 60);
      this.progressHolder.Name = "progressHolder";
      this.progressHolder.Size = new System.Drawing.Size(697, 21);
      this.progressHolder.TabIndex = 2;
      // 
      // LabeledProgressControl
      // 
      this.Controls.Add(this.progressHolder);
      this.Controls.Add(this.statsLabel);
      this.Name = "ProgressForm";
      this.Size = new System.Drawing.Size(721, 93);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
