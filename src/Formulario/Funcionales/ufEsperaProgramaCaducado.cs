/*
 * Shows a borderless, centered wait screen that holds the user for a delay derived from dias
 * before the Continuar button runs the given delegate and closes the form. On load the form sets a
 * target time. A half-second timer then shows the remaining whole seconds in lbl_Conteo and
 * enables the button once none are left.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace xCore.Formulario.Funcionales
{
  public class ufEsperaProgramaCaducado : Form
  {
    public ufEsperaProgramaCaducado(int dias_, uDelegados.emptydelegate delegRunMain_)
    {
      this.InitializeComponent();
      this.dias = dias_;
      this.delegateRunMain = delegRunMain_;
    }
    private void ufEsperaProgramaCaducado_Load(object sender, EventArgs e)
    {
      this.ShowIcon = false;
      this.lbl_Mensaje.Text = "El Programa ha Caducado, por favor espere...";
      this.btn_Continuar.Enabled = false;
      // The target is dias minutes before now, so a negative dias means a wait: dias -3 gives 180
      // seconds. With zero or a positive dias, the first tick already allows continuing.
      this.momentus = DateTime.Now.AddSeconds((double)(-1 * this.dias * 60));
      // Below -16 the timer is never started, so the button stays disabled.
      if (this.dias < -16)
      {
        this.lbl_Conteo.Text = "Imposible continuar...";
        return;
      }
      this.temporizador.Interval = 500;
      this.temporizador.Tick += new EventHandler(this.conteo);
      this.temporizador.Start();
    }
    private void conteo(object myObject, EventArgs myEventArgs)
    {
      DateTime dateTime = DateTime.Now;
      TimeSpan timeSpan = this.momentus.Subtract(dateTime);
      int num = timeSpan.Seconds + timeSpan.Minutes * 60 + timeSpan.Hours * 3600 + timeSpan.Days * 86400;
      if (num <= 0)
      {
        this.lbl_Conteo.Text = "Puede Continuar";
        this.btn_Continuar.Enabled = true;
        return;
      }
      this.lbl_Conteo.Text = num.ToString();
    }
    private void btn_Continuar_Click(object sender, EventArgs e)
    {
      this.delegateRunMain();
      base.Close();
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
      this.lbl_Mensaje = new Label();
      this.btn_Continuar = new Button();
      this.lbl_Conteo = new Label();
      base.SuspendLayout();
      this.lbl_Mensaje.AutoSize = true;
      this.lbl_Mensaje.Font = new System.Drawing.Font("Microsoft Sans Serif", 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
      this.lbl_Mensaje.Location = new System.Drawing.Point(12, 9);
      this.lbl_Mensaje.Name = "lbl_Mensaje";
      this.lbl_Mensaje.Size = new System.Drawing.Size(128, 26);
      this.lbl_Mensaje.TabIndex = 0;
      this.lbl_Mensaje.Text = "lbl_Mensaje";
      this.btn_Continuar.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
      this.btn_Continuar.Location = new System.Drawing.Point(344, 85);
      this.btn_Continuar.Name = "btn_Continuar";
      this.btn_Continuar.Size = new System.Drawing.Size(198, 35);
      this.btn_Continuar.TabIndex = 1;
      this.btn_Continuar.Text = "Continuar...";
      this.btn_Continuar.UseVisualStyleBackColor = true;
      this.btn_Continuar.Click += new EventHandler(this.btn_Continuar_Click);
      this.lbl_Conteo.AutoSize = true;
      this.lbl_Conteo.Font = new System.Drawing.Font("Microsoft Sans Serif", 24f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
      this.lbl_Conteo.Location = new System.Drawing.Point(30, 79);
      this.lbl_Conteo.Name = "lbl_Conteo";
      this.lbl_Conteo.Size = new System.Drawing.Size(0, 37);
      this.lbl_Conteo.TabIndex = 2;
      base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.ClientSize = new System.Drawing.Size(568, 136);
      base.Controls.Add(this.lbl_Conteo);
      base.Controls.Add(this.btn_Continuar);
      base.Controls.Add(this.lbl_Mensaje);
      base.FormBorderStyle = FormBorderStyle.None;
      base.Name = "ufEsperaProgramaCaducado";
      base.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "El Programa ha Caducado!!!";
      base.Load += new EventHandler(this.ufEsperaProgramaCaducado_Load);
      base.ResumeLayout(false);
      base.PerformLayout();
    }
    private int dias;
    private uDelegados.emptydelegate delegateRunMain;
    private Timer temporizador = new Timer();
    private DateTime momentus;
    private IContainer components = null;
    private Label lbl_Mensaje;
    private Button btn_Continuar;
    private Label lbl_Conteo;
  }
}
